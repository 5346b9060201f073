/*
 * Holds prepared block meshes indexed by a neighbour value and fills in their UVs for a given
 * block position. computeOffsettedMesh picks meshes[_neighbors] and fills its UVs. It then either
 * appends the result to a MergedMesh at an offset or returns a new hidden Mesh. Fill vertices get
 * UVs from their world position, wrapped over a fillWidth by fillHeight tile mapped into
 * fillAtlas. Each outline quad gets a stored UV quad for its edge combination, picked by simplex
 * noise when several exist. OnEnable clamps the fill size and caches its reciprocals.
 */
using UnityEngine;
using System;

[Serializable]
public class OutlineQuad
{
    public int vertex;
    public Edge edges;
}

[Serializable]
public class BlockMesh
{
    public Vector3[] vertices;
    public Vector2[] uvs;
    public int[] triangles;
    /// <summary>
    /// Fill vertices run from fillStartIndex up to, but not including, fillEndIndex, in groups of
    /// four.
    /// </summary>
    public int fillStartIndex;
    public int fillEndIndex;
	
    public OutlineQuad[] outlineQuads;
}

[Serializable]
public class PlaygroundPalette : ScriptableObject
{
    #region protected helper classes

    [Serializable]
    protected class OutlineUvQuad
    {
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;
    }

    [Serializable]
    protected class OutlineUvQuadList
    {
        public OutlineUvQuad[] quads;
    }

    #endregion

    public BlockMesh[] meshes;
    public Vector2 meshOffset;

    public int      m_fillWidth = 10;
    public int      m_fillHeight = 5;

    float fillWidth;
    float fillHeight;
    float fillTileX;
    float fillTileY;
    public Rect fillAtlas;
    public Rect miscDecoratorRect;
	
    [SerializeField] private OutlineUvQuadList[] outlineUvQuads;

    #region MESH BUILDER

    private Vector2[] computeUVs( BlockMesh block, int _x, int _y )
    {
        // This is the block's own array, not a copy, so each call overwrites the UVs the previous
        // call wrote for this block.
        Vector2[] uvs = block.uvs;

        computeFillUVs( block, _x, _y, uvs );
        computeOutlineUVs( block, _x, _y, uvs );

        return uvs;
    }
	
    public void computeOffsettedMesh( int _x, int _y, int _neighbors, MergedMesh _merged, Vector3 _offset )
    {
        BlockMesh block = meshes[_neighbors];
        Vector2[] uvs = this.computeUVs( block, _x, _y );

        _merged.append( block.vertices, uvs, block.triangles, _offset );
    }

    public Mesh computeOffsettedMesh( int _x, int _y, int _neighbors, object _owner )
    {
        BlockMesh block = meshes[_neighbors];
        Vector2[] uvs = this.computeUVs( block, _x, _y );

        Mesh mesh = MeshUtility.create( _owner );
        mesh.hideFlags = HideFlags.HideAndDontSave;
        mesh.vertices = block.vertices;
        mesh.uv = uvs;
        mesh.triangles = block.triangles;
        return mesh;
    }

    private void OnEnable()
    {
        initFillData();
    }

    private void initFillData()
    {
        // Clamped to at least 1 so the reciprocals below stay finite.
        if ( m_fillWidth < 1 ) m_fillWidth = 1;
        if ( m_fillHeight < 1 ) m_fillHeight = 1;

        fillWidth = m_fillWidth;
        fillHeight = m_fillHeight;
        fillTileX = 1 / fillWidth;
        fillTileY = 1 / fillHeight;
    }

    private void computeFillUVs( BlockMesh block, float blockX, float blockY, Vector2[] uvs )
    {
        int startIndex = block.fillStartIndex;
        int endIndex = block.fillEndIndex;
        for ( int i = startIndex; i < endIndex; i += 4 )
        {
            Vector3 v0 = block.vertices[i];
            Vector3 v1 = block.vertices[i + 1];
            Vector3 v2 = block.vertices[i + 2];
            Vector3 v3 = block.vertices[i + 3];

            Vector2 uv0 = this.getFillUv( v0, blockX, blockY );
            Vector2 uv1 = this.getFillUv( v1, blockX, blockY );
            Vector2 uv2 = this.getFillUv( v2, blockX, blockY );
            Vector2 uv3 = this.getFillUv( v3, blockX, blockY );

            // A quad that crosses a tile edge wraps its far corner back to the atlas start.
            // Example: fillWidth 10, quad x from 9 to 10 gives tx 9 and 0; adding the atlas width
            // moves the right edge to xMax, so the quad does not stretch backwards over the whole
            // tile.
            if ( uv0.x > uv2.x )
            {
                uv2.x += this.fillAtlas.width;
                uv3.x += this.fillAtlas.width;
            }
            if ( uv0.y > uv1.y )
            {
                uv1.y += this.fillAtlas.height;
                uv2.y += this.fillAtlas.height;
            }

            uvs[i] = uv0;
            uvs[i + 1] = uv1;
            uvs[i + 2] = uv2;
            uvs[i + 3] = uv3;
        }
    }

    private Vector2 getFillUv( Vector2 vertex, float blockX, float blockY )
    {
        Vector2 uv;
        uv.x = this.getFillUvX( vertex.x + blockX );
        uv.y = this.getFillUvY( vertex.y + blockY );

        return uv;
    }

    private float getFillUvX( float worldX )
    {
        // The C# % operator keeps the sign, so a negative result is shifted up: worldX -3 with
        // fillWidth 10 gives 7, and then a ratio of 0.7.
        float tx = (worldX - this.meshOffset.x) % this.fillWidth;
        if ( tx < 0 )
            tx += this.fillWidth;

        float ratiox = tx * this.fillTileX;

        return Mathf.Lerp( fillAtlas.xMin, fillAtlas.xMax, ratiox );
    }

    private float getFillUvY( float worldY )
    {
        float ty = (worldY - this.meshOffset.y) % this.fillHeight;
        if ( ty < 0 )
            ty += this.fillHeight;

        float ratioy = ty * this.fillTileY;

        return Mathf.Lerp( fillAtlas.yMin, fillAtlas.yMax, ratioy );
    }

    private void computeOutlineUVs( BlockMesh block, float blockX, float blockY, Vector2[] uvs )
    {
        int quadCount = block.outlineQuads.Length;
		for	( int i = 0, ci = quadCount; i < ci; ++ i )
		{
            OutlineQuad outlineQuad = block.outlineQuads[i];
			
            OutlineUvQuad uvQuad = this.getOutlineUvQuad( outlineQuad.edges, blockX, blockY );

            int startIndex = outlineQuad.vertex;
            uvs[startIndex] = uvQuad.uv0;
            uvs[startIndex + 1] = uvQuad.uv1;
            uvs[startIndex + 2] = uvQuad.uv2;
            uvs[startIndex + 3] = uvQuad.uv3;
        }
    }
	
    OutlineUvQuad getOutlineUvQuad(Edge edges, float blockX, float blockY)
    {
        OutlineUvQuad[] quads = this.outlineUvQuads[getOutlineUvQuadsIndex( edges )].quads;

        if (quads.Length == 1)
            return quads[0];

		// (noise + 1) × 0.5 maps -1..1 to 0..1, and rounding gives an index; with 3 quads, noise
		// 0.2 gives 0.6, then 1.2, so index 1.
		float noise = Perlin.SimplexNoise.Generate( blockX, blockY );
		noise = (noise + 1) * 0.5f;
		int index = Mathf.RoundToInt( noise * (quads.Length - 1) );
        return quads[index];		
    }

    private int getOutlineUvQuadsIndex( Edge edges )
    {
        // Each supported flag combination maps to a slot in outlineUvQuads; any other combination
        // throws.
        switch ( edges )
        {
            case Edge.Bottom: return 0;
            case Edge.Top: return 1;
            case Edge.Left: return 2;
            case Edge.Right: return 3;
            case Edge.Bottom | Edge.Left: return 4;
            case Edge.Bottom | Edge.Right: return 5;
            case Edge.Top | Edge.Left: return 6;
            case Edge.Top | Edge.Right: return 7;

            case Edge.Bottom | Edge.Left | Edge.Inverse | Edge.Above: return 8;
            case Edge.Bottom | Edge.Left | Edge.Inverse: return 9;
            case Edge.Bottom | Edge.Right | Edge.Inverse: return 10;
            case Edge.Top | Edge.Left | Edge.Inverse: return 11;
            case Edge.Top | Edge.Right | Edge.Inverse | Edge.Above: return 12;
            case Edge.Top | Edge.Right | Edge.Inverse: return 13;

            default: throw new System.Exception( "Unhandled edge combination " + edges );
        }
    }

    #endregion
}
