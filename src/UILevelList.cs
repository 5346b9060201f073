/*
 * Holds the root, the entry prefab and a default spacing of 100 for a level list.
 */
using UnityEngine;

public class UILevelList : BaseMonoBehaviour
{
	public Transform uiRoot;
	public UILevel uiLevelPrefab;
	public float uiSpacing = 100;
}
