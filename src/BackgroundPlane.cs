/*
 * Builds one quad mesh centred on the object, SizeX by SizeY world units, and gives it to the
 * MeshFilter. OnEnable and every property setter call updateMesh, which creates the mesh on first
 * use and then rewrites its four vertices and UVs. With tiling on, UVs come from world XY position
 * times tileFactor, so neighbouring planes line up; with tiling off, the texture spans the quad
 * once from 0 to 1. OnDestroy frees the mesh through MeshUtility.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent( typeof(MeshFilter) )]
[RequireComponent( typeof(MeshRenderer) )]
public class BackgroundPlane : MonoBehaviour
{
    /// <summary>
    /// Each setter stores the value and rebuilds the mesh at once, so a change shows up without
    /// waiting for another event.
    /// </summary>
    [BtmEditorLiveTweakData( "SizeX" )]
    public int SizeX
    {
        get
        {
            return sizex;
        }

        set
        {
            sizex = value;
            updateMesh();
        }
    }

    [BtmEditorLiveTweakData( "SizeY" )]
    public int SizeY
    {
        get
        {
            return sizey;
        }

        set
        {
            sizey = value;
            updateMesh();
        }
    }

    [BtmEditorLiveTweakData( "UseTile" )]
    public bool UseTile
    {
        get
        {
            return useTile;
        }

        set
        {
            useTile = value;
            updateMesh();
        }
    }

    [BtmEditorLiveTweakData( "TileFactor" )]
    public float TileFactor
    {
        get
        {
            return tileFactor;
        }

        set
        {
            tileFactor = value;
            updateMesh();
        }
    }

    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;
    /// <summary>
    /// Hides the inherited transform property; updateMesh fills it with base.transform when it is
    /// left empty.
    /// </summary>
    public Transform transform;

    private Mesh mesh;

    /// <summary>
    /// Serialized so the values persist, but hidden, so the inspector does not show them; changes
    /// made through the properties trigger a rebuild.
    /// </summary>
    [HideInInspector][SerializeField] private int sizex = 7;
    [HideInInspector][SerializeField] private int sizey = 4;
    [HideInInspector][SerializeField] private bool useTile = true;
    [HideInInspector][SerializeField] private float tileFactor = 1.0f;

    private Vector3[] vertices = new Vector3[4];
    private Vector2[] uvs = new Vector2[4];
    /// <summary>
    /// Two triangles split the quad along the diagonal from corner 0 to corner 2.
    /// </summary>
    private int[] triangles = new int[]{ 0, 2, 1, 0, 3, 2 };

    static Vector2 uv00 = new Vector2( 0, 0 );
    static Vector2 uv01 = new Vector2( 0, 1 );
    static Vector2 uv10 = new Vector2( 1, 0 );
    static Vector2 uv11 = new Vector2( 1, 1 );

    protected void OnEnable()
    {
        updateMesh();
    }

    protected void OnDestroy()
    {
        MeshUtility.destroy( ref mesh );
    }

    public void updateMesh()
    {
        // Created on first use; HideAndDontSave keeps the mesh out of the hierarchy and out of
        // saved scenes.
        if ( !mesh )
        {
            mesh = MeshUtility.create( this );
            mesh.hideFlags = HideFlags.HideAndDontSave;
        }

        // Fields left unassigned in the inspector fall back to this object's own components.
        if ( !meshFilter )
            meshFilter = GetComponent<MeshFilter>();
        if ( !transform )
            transform = base.transform;

        meshFilter.sharedMesh = mesh;

        Vector3 pos = transform.position;
        pos.z = 0;
        // With the default sizes 7 and 4, the corners land at x ±3.5 and y ±2 around the pivot.
        Vector3 halfX = new Vector3( (float)SizeX * 0.5f, 0.0f, 0.0f );
        Vector3 halfY = new Vector3( 0.0f, (float)SizeY * 0.5f, 0.0f );

        vertices[0] = -halfX - halfY;
        vertices[1] = halfX - halfY;
        vertices[2] = halfX + halfY;
        vertices[3] = -halfX + halfY;

        if ( useTile )
        {
            // Example: object at (10, 0), tileFactor 1, default size: corner 0 is (-3.5, -2), so
            // its UV is (6.5, -2).
            uvs[0] = (Vector2)(pos + vertices[0]) * tileFactor;
            uvs[1] = (Vector2)(pos + vertices[1]) * tileFactor;
            uvs[2] = (Vector2)(pos + vertices[2]) * tileFactor;
            uvs[3] = (Vector2)(pos + vertices[3]) * tileFactor;
        }
        else
        {
            uvs[0] = uv00;
            uvs[1] = uv10;
            uvs[2] = uv11;
            uvs[3] = uv01;
        }

        triangles = new int[]{ 0, 2, 1, 0, 3, 2 };

        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
    }
}
