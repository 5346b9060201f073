/*
 * Shows one block type's gallery page in its locked or unlocked look, creating a preview actor in
 * each empty icon pivot.
 */
using UnityEngine;

public class FaceblockPage : BaseMonoBehaviour 
{
	public BtmBlockPalette.PaletteSlot blockType;

	public GameObject[] lockedObjects;
	public GameObject[] unlockedObjects;

	public Transform[] iconPivots;

	public void setup(FaceblockState _state) {
		bool unlocked = _state != FaceblockState.Locked;

		foreach(Transform iconPivot in iconPivots)
		{
			// Pivots that already hold a child are skipped, so repeated setups do not stack
			// actors.
			if(iconPivot.childCount == 0)
			{
				BtmFactory.CreateDummyActor((int)blockType, iconPivot);
			}
		}

		setup(unlocked);
	}

	public void setup(bool _unlocked) {
		foreach(GameObject lockedObject in lockedObjects)
			lockedObject.SetActive(!_unlocked);

		foreach(GameObject unlockedObject in unlockedObjects)
			unlockedObject.SetActive(_unlocked);

		foreach(Transform pivot in iconPivots)
			pivot.gameObject.SetActive(_unlocked);
	}
}
