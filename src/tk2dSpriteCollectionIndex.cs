/// <summary>
/// Serializable entry that locates a sprite collection and its data by GUID.
/// </summary>
[System.Serializable]
public class tk2dSpriteCollectionIndex {
	public string name;
	public string spriteCollectionGUID;
	public string spriteCollectionDataGUID;
	public string[] spriteNames;
	public string[] spriteTextureGUIDs;
	
	// version of tk2d when the index was generated
	public int version;
}
