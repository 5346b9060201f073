using UnityEngine;

public class MenuPageGallery : BaseMonoBehaviour
{
	public GameObject[] lockedObjects;
	public GameObject[] unlockedObjects;



	/// <summary>
	/// Every entry has to be assigned, since a null element throws.
	/// </summary>
	public void setup(bool _unlocked)
	{
		// Show or hide when locked.
		foreach (var obj in lockedObjects)
			obj.SetActive(!_unlocked);

		// Show or hide when unlocked.
		foreach (var obj in unlockedObjects)
			obj.SetActive(_unlocked);
	}
}
