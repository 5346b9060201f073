/*
 * Debug options menu that wires five NGUI buttons to profile and memory actions: two different
 * unlock routines on the current profile, clearing that profile's save, unloading unused Unity
 * assets and forcing a .NET garbage collection.
 */
using UnityEngine;

public class MenuOptionsCheats : BaseMonoBehaviour
{
	public UIButton unlockAll;
	public UIButton completeAll;
	public UIButton clearAll;

	public UIButton unloadUnusedAsset;
	public UIButton garbageCollect;

	public FeedbackOneshot unlockFeedback;

	protected void Awake()
	{
		EventDelegate.Add(unlockAll.onClick,			  onUnlockAll);
		EventDelegate.Add(completeAll.onClick,			  onCompleteAll);
		EventDelegate.Add(clearAll.onClick,				  onClearAll);
		EventDelegate.Add(unloadUnusedAsset.onClick,	  onUnloadUnusedAssets);
		EventDelegate.Add(garbageCollect.onClick,		  onGarbageCollect);
	}

	private void onGarbageCollect()
	{
		System.GC.Collect();
	}

	private void onUnloadUnusedAssets()
	{
		Resources.UnloadUnusedAssets();
	}

	private void onCompleteAll()
	{
		BtmGameProfile.current.unlockAll_debug();

		// The feedback is optional; an unassigned field makes Unity's object test false, so only
		// the profile change happens.
		if (unlockFeedback)
			Manager.feedback.play(unlockFeedback);
	}

	private void onUnlockAll()
	{
		BtmGameProfile.current.unlockAll_cheat();

		if (unlockFeedback)
			Manager.feedback.play(unlockFeedback);
	}

	private void onClearAll()
	{
		BtmGameSave.clearCurrentProfile();
	}
}
