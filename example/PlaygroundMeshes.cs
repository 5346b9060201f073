// The playground palette the void ground builds its meshes from: for every neighbour mask (0 to 255) a plain
// square filling the cell, without outline pieces, its texture tiled over the blank placeholder.
using UnityEngine;

public static class PlaygroundMeshes
{
	static PlaygroundPalette s_palette;

	//////////
	public static PlaygroundPalette palette
	{
		get
		{
			if (s_palette == null)
			{
				s_palette = GameAssets.asset<PlaygroundPalette>("playground palette", _p =>
				{
					_p.meshes = new BlockMesh[256];
					for (int mask = 0; mask < _p.meshes.Length; ++mask)
					{
						BlockMesh mesh = new BlockMesh();
						mesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
						mesh.uvs = new Vector2[4];
						mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
						mesh.fillStartIndex = 0;
						mesh.fillEndIndex = 4;
						mesh.outlineQuads = new OutlineQuad[0];
						_p.meshes[mask] = mesh;
					}
					_p.m_fillWidth = 1;
					_p.m_fillHeight = 1;
					_p.fillAtlas = new Rect(0f, 0f, 1f, 1f);
				});
			}
			return s_palette;
		}
	}
}
