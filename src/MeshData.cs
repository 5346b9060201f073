using UnityEngine;

/// <summary>
/// Vertex, uv and colour arrays for a number of quads (four vertices each, two triangles), copied
/// into a mesh by apply.
/// </summary>
public class MeshData
{
    public readonly Vector3[] vertices;
    public readonly Vector2[] uvs;
    public readonly Color32[] colors;
    public readonly int[] triangles;

    //////////
    /// <summary>
    /// Each quad's vertices go in order bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public MeshData(int _quadCount)
    {
        vertices = new Vector3[_quadCount * 4];
        uvs = new Vector2[_quadCount * 4];
        colors = new Color32[_quadCount * 4];
        triangles = new int[_quadCount * 6];
        for (int i = 0; i < _quadCount; ++i)
        {
            int v = i * 4;
            int t = i * 6;
            triangles[t + 0] = v + 0;
            triangles[t + 1] = v + 1;
            triangles[t + 2] = v + 2;
            triangles[t + 3] = v + 2;
            triangles[t + 4] = v + 3;
            triangles[t + 5] = v + 0;
        }
    }

    //////////
    public void apply(Mesh _mesh)
    {
        // A mesh holding another vertex count is cleared first, so its old triangles never point
        // past the new vertices.
        if (_mesh.vertexCount != vertices.Length)
        {
            _mesh.Clear();
        }
        _mesh.vertices = vertices;
        _mesh.uv = uvs;
        _mesh.colors32 = colors;
        _mesh.triangles = triangles;
        _mesh.RecalculateBounds();
    }
}
