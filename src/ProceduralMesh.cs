/*
 * Builds a flat mesh in the XY plane by collecting vertices, triangle indices and UVs in lists,
 * then copying them into a Unity Mesh. Call init first, add quads or triangles, call apply to push
 * the lists into the mesh, then call setColor. setColor sizes its colours from the mesh's vertex
 * count, so it only covers what apply has already written. Each add call appends the same number
 * of vertices and UVs, which keeps the two lists parallel by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ProceduralMesh
{
    public Mesh mesh;
    public List<Vector3> vertices;
    public List<int> triangles;
    public List<Vector2> uvs;
    /// <summary>
    /// Reused colour buffer; Array.Resize allocates it on first use and reallocates only when the
    /// vertex count changes.
    /// </summary>
    Color32[] tmpColors;

    public ProceduralMesh() {}

    public void init(object _owner)
    {
        mesh = MeshUtility.create(_owner);
        // The mesh is not saved with the scene and is not shown in the editor.
        mesh.hideFlags = HideFlags.HideAndDontSave;
        initData();
    }

    /// <summary>
    /// Replaces the lists with new ones, whereas clearData empties the existing lists in place.
    /// </summary>
    public void initData()
    {
        vertices = new List<Vector3>();
        triangles = new List<int>();
        uvs = new List<Vector2>();
    }

    public void clear()
    {
        mesh.Clear();

        clearData();
    }

    public void clearData()
    {
        vertices.Clear();
        triangles.Clear();
        uvs.Clear();
    }

    public void apply()
    {
        // With no vertices the mesh keeps its previous geometry, so call clear to empty it.
        if (vertices.Count > 0)
        {
            // Vertices are set before triangles because Unity rejects triangle indices beyond the
            // current vertex count.
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.uv = uvs.ToArray();

            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }

    /// <summary>
    /// Corners go bottom-left, top-left, top-right, bottom-right, all shifted by offset: rect
    /// (0,0,2,1) with offset (1,0) gives (1,0), (1,1), (3,1), (3,0). The triangles (0,1,2) and
    /// (2,3,0) run clockwise seen from -z, which Unity treats as the front face.
    /// </summary>
    public void addQuad(Rect rect, Rect uvRect, Vector2 offset, bool flipVertical = false, bool flipHorizontal = false)
    {
        int firstVertex = vertices.Count;
        vertices.Add(new Vector3(rect.xMin + offset.x, rect.yMin + offset.y, 0));
        vertices.Add(new Vector3(rect.xMin + offset.x, rect.yMax + offset.y, 0));
        vertices.Add(new Vector3(rect.xMax + offset.x, rect.yMax + offset.y, 0));
        vertices.Add(new Vector3(rect.xMax + offset.x, rect.yMin + offset.y, 0));

        triangles.AddRange(new int[]{
            firstVertex, firstVertex + 1, firstVertex + 2,
            firstVertex + 2, firstVertex+3, firstVertex
        });

        // Every branch keeps the same corner order. flipVertical swaps xMin and xMax, mirroring
        // about the vertical axis, flipHorizontal swaps yMin and yMax, and both together rotate
        // the UVs by 180 degrees.
        if (flipVertical && flipHorizontal)
        {
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMax));
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMin));
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMin));
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMax));
        }
        else if (flipVertical)
        {
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMin));
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMax));
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMax));
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMin));
        }
        else if (flipHorizontal)
        {
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMax));
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMin));
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMin));
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMax));
        }
        else
        {
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMin));
            uvs.Add(new Vector2(uvRect.xMin, uvRect.yMax));
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMax));
            uvs.Add(new Vector2(uvRect.xMax, uvRect.yMin));
        }
    }

    /// <summary>
    /// Apex is at the top middle: rect (0,0,2,2) gives (0,0), (1,2), (2,0). The UVs take the same
    /// shape inside uvRect.
    /// </summary>
    public void addTriangle(Rect rect, Rect uvRect, Vector2 offset)
    {
        int firstVertex = vertices.Count;

        vertices.Add(new Vector3(rect.xMin + offset.x, rect.yMin + offset.y, 0));
        vertices.Add(new Vector3(rect.xMin + rect.width / 2 + offset.x, rect.yMax + offset.y, 0));
        vertices.Add(new Vector3(rect.xMax + offset.x, rect.yMin + offset.y, 0));

        triangles.AddRange(new int[]{
            firstVertex, firstVertex + 1, firstVertex + 2
        });

        uvs.Add(new Vector2(uvRect.xMin, uvRect.yMin));
        uvs.Add(new Vector2(uvRect.xMin + uvRect.width / 2, uvRect.yMax));
        uvs.Add(new Vector2(uvRect.xMax, uvRect.yMin));
    }

    /// <summary>
    /// The array length always matches mesh.vertexCount, which Unity requires when colors32 is
    /// assigned.
    /// </summary>
    public void setColor(Color32 color)
    {
        int l = mesh.vertexCount;
        Array.Resize(ref tmpColors, l);
        for (int i = 0; i < l; i++)
        {
            tmpColors[i] = color;
        }
        mesh.colors32 = tmpColors;
    }

    public void debug(string header)
    {
        // header is argument 3, so it prints first, followed by the tab-indented list counts. Call
        // this only during an OnGUI pass.
        GUILayout.Label("{3}\r\n\tverts\t{0}\r\n\ttris\t{1}\r\n\tuvs\t{2}".format(vertices.Count, triangles.Count, uvs.Count, header));
    }
}
