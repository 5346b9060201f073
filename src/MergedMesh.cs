/*
 * Builds one mesh from many pieces in two passes. Callers first add up vertexCount and
 * triangleCount, init allocates arrays of exactly those sizes, append copies each piece in at
 * running indices, and apply uploads the result to a Unity mesh before clear resets everything.
 */
using UnityEngine;

/// <summary>
/// Accumulates the geometry of several cells into one mesh
/// </summary>
public class MergedMesh
{
    public int vertexCount;
    public int triangleCount;

    private int vertexIndex;
    private int triangleIndex;

    public Vector3[] vertices;
    public Vector2[] uvs;
    public int[] triangles;

    public bool hasContent
    {
        get
        {
            // Reads the counts rather than the arrays, so it is valid before init.
            return vertexCount > 0;
        }
    }

    public void init()
    {
        vertices = new Vector3[vertexCount];
        uvs = new Vector2[vertexCount];
        triangles = new int[triangleCount];
    }

    public void clear()
    {
        vertices = null;
        uvs = null;
        triangles = null;
        vertexCount = 0;
        triangleCount = 0;
        vertexIndex = 0;
        triangleIndex = 0;
    }

    public void append(Vector3[] _addedVertices, Vector2[] _addedUVs, int[] _addedTriangles, Vector3 _offset)
    {
        int firstVertex = vertexIndex;
        int addedVertexCount = _addedVertices.Length;
        vertexIndex += addedVertexCount;

        int firstTriangle = triangleIndex;
        int addedTriangleCount = _addedTriangles.Length;
        triangleIndex += addedTriangleCount;

        for (int i = 0; i < addedVertexCount; i++)
        {
            vertices[firstVertex + i] = _addedVertices[i] + _offset;
            uvs[firstVertex + i] = _addedUVs[i];
        }

        for (int i = 0; i < addedTriangleCount; i++)
        {
            // Triangle indices are rebased onto the piece's first vertex: after a 4-vertex piece,
            // the next piece's index 0 becomes 4.
            triangles[firstTriangle + i] = firstVertex + _addedTriangles[i];
        }
    }

    public void apply(Mesh _mesh)
    {
        _mesh.Clear();
        _mesh.vertices = vertices;
        _mesh.uv = uvs;
        _mesh.triangles = triangles;
        _mesh.RecalculateBounds();
    }
}
