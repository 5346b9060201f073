/*
 * Turns a list of 2D nodes into a chain of cubic Bezier curves and builds a strip mesh of constant
 * width along them. OnEnable creates a hidden mesh, hands it to the MeshFilter and calls
 * updateBezierCurve, which rebuilds the curves from the nodes and then calls buildMesh. buildMesh
 * samples each curve segmentCount times, pushes each sample out by half the width to both sides
 * along the normal, and sets U from the accumulated length.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BezierPipe : MonoBehaviour
{
    public BezierNode2[] nodes;

    /// <summary>
    /// Not serialized; rebuilt from nodes on each updateBezierCurve call.
    /// </summary>
    [System.NonSerialized]
    public Bezier4[] beziers;

    public int segmentCount = 10;
    public float width = 1.0f;
    public float textureRatio = 1.0f;

    private Mesh mesh;
    private Vector3[] vertices;
    private Vector2[] uvs;
    private int[] triangles;

    protected void OnEnable()
    {
        if ( !mesh )
        {
            mesh = MeshUtility.create( this );
            mesh.hideFlags = HideFlags.HideAndDontSave;
        }

        GetComponent<MeshFilter>().sharedMesh = mesh;
        updateBezierCurve();
    }

    protected void OnDestroy()
    {
        MeshUtility.destroy( ref mesh );
    }

    public void updateBezierCurve()
    {
        // Fewer than two nodes are replaced by a straight line from (0,0) to (2,0).
        if ( nodes.Length < 2 )
        {
            nodes = new BezierNode2[]
            {
                new BezierNode2( new Vector2(0,0), new Vector2(1,0) ),
                new BezierNode2( new Vector2(2,0), new Vector2(1,0) ),
            };
        }

        beziers = new Bezier4[nodes.Length - 1];
        for ( int i = 0; i < nodes.Length - 1; i++ )
        {
            BezierNode2 node0 = nodes[i];
            BezierNode2 node1 = nodes[i+1];

            // A node's tan is added to give the outgoing control point and subtracted to give the
            // incoming one, so the curves on both sides of a node share one direction there. The
            // default nodes give (0,0), (1,0), (1,0), (2,0).
            beziers[i] = new Bezier4( node0.pos, node0.pos + node0.tan,
                                      node1.pos - node1.tan, node1.pos );
        }

        buildMesh();
    }

    private void buildMesh()
    {
        float tstep = 1.0f / segmentCount;

        int quadsCount = segmentCount * beziers.Length;
        // Example: 2 curves, segmentCount 10: 20 quads, 42 vertices (one pair per sample plus the
        // starting pair) and 120 indices.
        int vertexCount = (quadsCount + 1) * 2;
        int verticesPerCurve = segmentCount * 2;
        int indicesPerCurve = segmentCount * 6;

        vertices = new Vector3[ vertexCount ];
        uvs = new Vector2[ vertexCount ];
        triangles = new int[quadsCount * 6];

        Bezier4 firstBezier = beziers[0];
        Vector2 prevPoint = firstBezier.p0;
        // The first pair of vertices uses the p0 to p1 direction, turned by perpendicular().
        Vector2 prevTangent = (firstBezier.p1 - firstBezier.p0).normalized.perpendicular();
        float halfwidth = width * 0.5f;

        vertices[0] = prevPoint - prevTangent * halfwidth;
        vertices[1] = prevPoint + prevTangent * halfwidth;

        uvs[0] = new Vector2( 0, 0 );
        uvs[1] = new Vector2( 0, 1 );

        float globalDist = 0;
        // U rises by 1 per textureRatio × width of length; width 1 and textureRatio 1 give one U
        // unit per world unit.
        float uvfac = 1.0f / (textureRatio * width);

        for ( int i = 0; i < beziers.Length; i++ )
        {
            Bezier4 bezier = beziers[i];

            for ( int j = 0; j < segmentCount; j++ )
            {
                // t runs from tstep to 1; the t = 0 point is already placed as the starting pair
                // or as the previous curve's last pair.
                float t = (j + 1) * tstep;

                Vector2 point = bezier.getPos( t );
                Vector2 tangent = bezier.getTangent( t ).normalized.perpendicular();
                
                // Length is the straight distance between samples, so it is close to the true
                // curve length.
                float dist = (point - prevPoint).magnitude;
                globalDist += dist;
                prevPoint = point;
                prevTangent = tangent;

                // vertexIndex marks the previous pair, and the new pair goes at +2 and +3; curve
                // 1, segment 0 with segmentCount 10 gives 20, so 22 and 23 are written.
                int vertexIndex = i * verticesPerCurve + j*2;

                vertices[vertexIndex+2] = point - tangent * halfwidth;
                vertices[vertexIndex+3] = point + tangent * halfwidth;

                uvs[vertexIndex+2] = new Vector2( globalDist * uvfac, 0 );
                uvs[vertexIndex+3] = new Vector2( globalDist * uvfac, 1 );

                int triangleIndex = i * indicesPerCurve + j*6;

                // Two triangles join the previous pair (0, 1) to the new pair (2, 3).
                triangles[triangleIndex+0] = vertexIndex+0;
                triangles[triangleIndex+1] = vertexIndex+1;
                triangles[triangleIndex+2] = vertexIndex+2;

                triangles[triangleIndex+3] = vertexIndex+3;
                triangles[triangleIndex+4] = vertexIndex+2;
                triangles[triangleIndex+5] = vertexIndex+1;
            }
        }

        // Clearing first stops the old triangle indices from pointing past a new, shorter vertex
        // array.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateBounds();
    }
}
