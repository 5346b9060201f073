/*
 * Bends a sprite along a cubic Bézier curve as a tessellated ribbon. The curve starts at the
 * sprite's leading edge and ends either at an optional bone transform or at the sprite's far edge.
 * Build sizes the mesh, fills two rows of vertices on either side of the curve, then triangles,
 * UVs and material. Update rewrites only positions when the bone moves, and a sprite change at
 * play time rewrites only UVs. Orientation picks the axis the curve runs along, and uvOrientation
 * picks the UV axis mapped along it.
 */
using UnityEngine;
using System;

/// <summary>
/// Component that allows you to create patches using Bézier curves.
/// </summary>
[AddComponentMenu("2D Toolkit/tk2dPatch")]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
[ExecuteInEditMode]
public class tk2dPatch : tk2dSprite
{
    public enum Orientation
    {
        XAxis,
        YAxis,
    }
    /// <summary>
    /// Optional curve end; its local position gives the end point and its local angle the end
    /// direction.
    /// </summary>
    public Transform boneEnd;
    public Orientation orientation = Orientation.XAxis;
    public Orientation uvOrientation = Orientation.XAxis;
    /// <summary>
    /// Segments along the curve: vertex count is (tessellation+1)*2 and index count tessellation*6.
    /// </summary>
    public int tessellation = 4;
    /// <summary>
    /// Left empty; the mesh here is written only by Build, Update and OnSpriteIdChanged.
    /// </summary>
    protected override void UpdateGeometry() { }
    protected override void UpdateVertices() { }
    protected override void Update()
    {
        base.Update();
        // Without a bone the curve is straight and never moves. Only positions are refreshed when
        // the bone moves; UVs and triangles stay as Build left them.
        if (!boneEnd || !boneEnd.hasChanged) return;
        boneEnd.hasChanged = false;
        SetPositions(meshVertices);
        mesh.vertices = meshVertices;
    }

    protected override void OnSpriteIdChanged()
    {
        // Only UVs are rebuilt, so positions and triangles keep the previous sprite's size until
        // Build runs again.
        if (Application.isPlaying)
        {
            buildUvs();
        }
    }

    [ContextMenu("Build")]
    public override void Build()
    {
        if (!mesh)
        {
            mesh = MeshUtility.create(this);
            mesh.hideFlags = HideFlags.HideAndDontSave;
            GetComponent<MeshFilter>().sharedMesh = mesh;
        }
        // Two rows of tessellation+1 vertices, so tessellation 4 gives 10. The mesh is cleared and
        // vertices are assigned before triangles because Unity rejects indices beyond the current
        // vertex count.
        int verticesCount = (tessellation + 1) * 2;
        Array.Resize(ref meshVertices, verticesCount);
        SetPositions(meshVertices);
        mesh.Clear();
        mesh.vertices = meshVertices;
        
        Array.Resize(ref meshColors, verticesCount);
        SetColors(meshColors);
        mesh.colors32 = meshColors;

        buildTriangles();
        buildUvs();
        UpdateMaterial();
    }
    /// <summary>
    /// Fills the ribbon layout, which needs an array of (tessellation+1)*2 entries.
    /// </summary>
    protected override void SetPositions(Vector3[] _vertices)
    {
        if (orientation == Orientation.XAxis)
        {
            buildVerticesX(_vertices);
        }
        else
        {
            buildVerticesY(_vertices);
        }
    }
    Bezier4 getBoneBezier()
    {
        Vector2 p0, p1, p2, p3;
        // With a bone, the end point and end tangent follow it; without one, both tangents lie on
        // the axis, so the curve is a straight segment to the opposite corner.
        if (boneEnd)
        {
            tk2dSpriteDefinition sprite = collection.spriteDefinitions[spriteId];
            Vector2 scale = sprite.positions[0];
            if (orientation == Orientation.XAxis)
            {
                p0 = new Vector2(scale.x, 0);
                p1 = Vector2.right;
                p2 = boneEnd.localPosition;
                p3 = Vector2.right.rotate(boneEnd.localAngle());
            }
            else
            {
                p0 = new Vector2(0, scale.y);
                p1 = Vector2.up;
                p2 = boneEnd.localPosition;
                p3 = Vector2.up.rotate(boneEnd.localAngle());
            }
        }
        else
        {
            tk2dSpriteDefinition sprite = collection.spriteDefinitions[spriteId];
            Vector2 vec2 = sprite.positions[0];
            Vector2 vec3 = sprite.positions[3];
            if (orientation == Orientation.XAxis)
            {
                p0 = new Vector2(vec2.x, 0);
                p1 = Vector2.right;
                p2 = new Vector2(vec3.x, 0);
                p3 = Vector2.right;
            }
            else
            {
                p0 = new Vector2(0, vec2.y);
                p1 = Vector2.up;
                p2 = new Vector2(0, vec3.y);
                p3 = Vector2.up;
            }
        }
        // Control points sit half the chord length along each tangent; start (-1,0) and end (1,0)
        // give chord 2, so both inner points land at (0,0).
        float scaleDistance = (p2 - p0).magnitude * .5f;
        return new Bezier4() { p0 = p0, p1 = p0 + p1 * scaleDistance, p2 = p2 - p3 * scaleDistance, p3 = p2 };
    }
    void buildVerticesX(Vector3[] _vertices)
    {
        Bezier4 bezier = getBoneBezier();



        tk2dSpriteDefinition sprite = collection.spriteDefinitions[spriteId];
        Vector2 v1 = sprite.positions[0];
        Vector2 v2 = sprite.positions[3];
        // Half the sprite height; each curve sample puts one vertex that far along the negative
        // normal in row 0 and one along the positive normal in row 1.
        float size = (v2.y - v1.y) * .5f;
        float T = 1f / tessellation;
        for (int i = 0; i <= tessellation; i++)
        {
            float t = i * T;
            Vector2 boneBezierPos = bezier.getPos(t);
            Vector2 disp = bezier.getTangent(t).normalized;
            // Normal is the unit tangent rotated 90 degrees counterclockwise.
            Vector2 normal = new Vector2(-disp.y, disp.x);
            _vertices[i] = boneBezierPos - normal * size;
            _vertices[i + tessellation + 1] = boneBezierPos + normal * size;
        }
    }
    void buildVerticesY(Vector3[] _vertices)
    {
        Bezier4 bezier = getBoneBezier();
        tk2dSpriteDefinition sprite = collection.spriteDefinitions[spriteId];
        Vector2 v1 = sprite.positions[0];
        Vector2 v2 = sprite.positions[3];
        // Same construction across the Y axis, using half the sprite width instead.
        float size = (v2.x - v1.x) * .5f;
        float T = 1f / tessellation;
        for (int i = 0; i <= tessellation; i++)
        {
            float t = i * T;
            Vector2 boneBezierPos = bezier.getPos(t);
            Vector2 disp = bezier.getTangent(t).normalized;
            Vector2 normal = new Vector2(-disp.y, disp.x);
            _vertices[i] = boneBezierPos - normal * size;
            _vertices[i + tessellation + 1] = boneBezierPos + normal * size;
        }
    }
    void buildUvs()
    {
        if (uvOrientation == Orientation.XAxis)
        {
            buildUvsX();
        }
        else
        {
            buildUvsY();
        }
    }
    void buildUvsX()
    {
        // Sized from the mesh, so Build must have assigned vertices first.
        Vector2[] uvs = new Vector2[mesh.vertexCount];
        tk2dSpriteDefinition sprite = collection.spriteDefinitions[spriteId];
        Vector2 uv1 = sprite.uvs[0];
        // uvs[0] and uvs[3] are taken as opposite corners of the sprite's UV rectangle.
        Vector2 uv2 = sprite.uvs[3];
        float sUvY1 = uv1.y, sUvY2 = uv2.y;
        if (sprite.flipped)
        {
            // Swapping exchanges which vertex row receives which V.
            MiscUtility.Swap(ref sUvY1, ref sUvY2);
        }
        float midX = (uv1.x + uv2.x) * .5f;
        // Sampled at the same t steps as the vertices, so each UV column matches its curve sample.
        Bezier41 b = new Bezier41(uv1.x, midX, midX, uv2.x);

        float T = 1f / tessellation;
        for (int i = 0; i <= tessellation; i++)
        {
            float x = b.getPos(i * T);
            uvs[i].x = x;
            uvs[i].y = sUvY1;
            uvs[i + tessellation + 1].x = x;
            uvs[i + tessellation + 1].y = sUvY2;
        }
        mesh.uv = uvs;
    }
    void buildUvsY()
    {
        Vector2[] uvs = new Vector2[mesh.vertexCount];
        tk2dSpriteDefinition sprite = collection.spriteDefinitions[spriteId];
        Vector2 uv1 = sprite.uvs[0];
        Vector2 uv2 = sprite.uvs[3];
        float sUvX1 = uv1.x, sUvX2 = uv2.x;
        if (sprite.flipped)
        {
            MiscUtility.Swap(ref sUvX1, ref sUvX2);
        }
        float midY = (uv1.y + uv2.y) * .5f;
        Bezier41 b = new Bezier41(uv1.y, midY, midY, uv2.y);

        float T = 1f / tessellation;
        for (int i = 0; i <= tessellation; i++)
        {
            float y = b.getPos(i * T);
            // Row 0 takes sUvX2 and row 1 takes sUvX1, the reverse of the X variant's row order.
            uvs[i ].x = sUvX2;
            uvs[i ].y = y;
            uvs[i + tessellation + 1].x = sUvX1;
            uvs[i + tessellation + 1].y = y;
        }
        mesh.uv = uvs;
    }

    void buildTriangles()
    {
        // Two triangles per segment; with tessellation 4 (vertexCount 5), segment 0 gives (0,5,6)
        // and (6,1,0).
        int[] triangles = new int[tessellation * 6];
        int vertexCount = tessellation + 1;
        for (int i = 0; i < tessellation; i++)
        {
            int j = i * 6;
            triangles[j] = i;
            triangles[j + 1] = i + vertexCount;
            triangles[j + 2] = i + vertexCount + 1;
            triangles[j + 3] = i + vertexCount + 1;
            triangles[j + 4] = i + 1;
            triangles[j + 5] = i;
        }
        mesh.triangles = triangles;
    }
}
