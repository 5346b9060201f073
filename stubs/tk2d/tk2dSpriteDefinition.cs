// Stand-in for tk2dSpriteDefinition (2D Toolkit): one sprite of a collection, as the mesh that draws it:
// corner positions, texture coordinates, triangle indices and the material of its atlas.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] positions = new Vector3[0];
	public Vector2[] uvs = new Vector2[0];
	public int[] indices = new int[0];
	public Material material;
	// Packed turned a quarter in the atlas, so the texture axes run across the mesh axes.
	public bool flipped;
}
