using UnityEngine;
using UnityEditor;



/// <summary>
/// Main 2d Sprite System utility class, used to load the sprite index.
/// </summary>
public class tk2dSssUtility {
	
	// Prefab paths
	public const string AssetPrefab = @"Assets/tk2d.prefab";
	// Sprite index paths
	public const string AssetIndexPath = @"Assets/tk2d.asset";
	
	private const string indexPath = AssetIndexPath;

	private static tk2dIndex index = null;
	
	/// <summary>
	/// Loads the index asset once and caches it. If the asset is missing, null comes back and the
	/// load is tried again on the next call.
	/// </summary>
	public static tk2dIndex GetExistingIndex() {
		if (index == null) {
			index = Resources.LoadAssetAtPath(indexPath, typeof(tk2dIndex)) as tk2dIndex;
		}
		return index;
	}
}
