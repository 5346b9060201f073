/*
 * Draws one coloured quad in the XY plane whose UVs can be offset, scaled and rotated, whose
 * corners can be sheared by squash, and whose X scale can be locked to a ratio. Awake creates a
 * hidden mesh and gives it to the MeshFilter. Each LateUpdate compares the inputs with copies
 * saved after the last rebuild and calls buildMesh only when one differs. buildMesh applies the
 * scale ratio first, then writes vertices, UVs and colours into a MeshData and applies it to the
 * mesh.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class PlaneXY : BaseSlaveColor
{
    public enum RatioMode : int
    {
        Free,
        Texture,
        Custom,
    }

    public enum SquashAnchor : int
    {
        XBottom,
        XMiddle,
        XTop,
        YLeft,
        YMiddle,
        YRight
    }
	
	public Vector2 uvPosition = Vector2.zero;
	public Vector2 uvSize = Vector2.one;

	[Angle]
	public float uvAngle;

	public Vector2 uvPivot = new Vector2( 0.5f, 0.5f );
	public Vector2 meshPivot = Vector2.zero;
	public float squash;
    public SquashAnchor squashAnchor;

	public RatioMode ratioMode = RatioMode.Texture;
	[DependsOn("ratioModeCustom")]
	public float customRatio = 1;

	private Vector2 uvPositionOld;
	private Vector2 uvSizeOld;
	private float uvAngleOld;
	private Vector2 uvPivotOld;

	private Color colorOld;

	private Vector2 meshPivotOld;
	private float squashOld;

	private MeshData meshData;
	private Mesh mesh;

	protected override void findParentColor()
	{
		// We don't take into account the parent color
	}

	bool isDirty()
	{
        // Any float difference at all counts as a change. ratioMode, customRatio, squashAnchor and
        // the transform scale are not compared, so a change to only those does not start a
        // rebuild.
        return  this.uvPositionOld != this.uvPosition ||
                this.uvSizeOld != this.uvSize ||
                Math.Abs( this.uvAngleOld - this.uvAngle ) > 0.0f ||
                this.uvPivotOld != this.uvPivot ||
                this.colorOld != combinedColor ||
                this.meshPivotOld != this.meshPivot ||
                Math.Abs( this.squashOld - this.squash ) > 0.0f;
	}

	void savePrevDirtyParams()
	{
		this.uvPositionOld = this.uvPosition;
		this.uvSizeOld = this.uvSize;
		this.uvAngleOld = this.uvAngle;
		this.uvPivotOld = this.uvPivot;
		this.colorOld = combinedColor;
		this.meshPivotOld = this.meshPivot;
		this.squashOld = this.squash;
	}

    bool ratioModeCustom
    {
        get
        {
            return this.ratioMode == RatioMode.Custom;
        }
    }

    public bool constrainRatio
    {
        get
        {
            return this.ratioMode != RatioMode.Free;
        }
    }

    public float ratio
    {
        get
        {
            // Texture mode reads the ratio of the shared material's main texture and throws if the
            // renderer, material or texture is missing; Free mode throws, so actualRatio checks
            // constrainRatio first.
            switch ( this.ratioMode )
            {
                case RatioMode.Texture:
                    Renderer renderer = this.renderer;
                    if ( renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null )
                    {
                        return renderer.sharedMaterial.mainTexture.ratio();
                    }
                    else
                    {
                        throw new Exception( "cannot find the renderer/texture" );
                    }

                case RatioMode.Custom:
                    return this.customRatio;

                default:
                    throw new Exception( "cannot get the ratio for this mode" );
            }
        }
    }

    public float actualRatio
    {
        get
        {
            if ( constrainRatio )
                return ratio;
            else
            {
                // In Free mode the ratio is read back from the scale; a scale of (4, 2) gives 2.
                Vector3 s = transform.localScale;
                return s.x / s.y;
            }
        }
    }

	protected override void Awake()
    {
        base.Awake();
        allocateMesh();
    }

    protected void OnDestroy()
    {
        deallocateMesh();
    }

	protected void LateUpdate()
	{
		bool dirty = isDirty();

		if ( dirty )
		{
			savePrevDirtyParams();
			buildMesh( false );
		}
	}

    private void allocateMesh()
    {
        mesh = MeshUtility.create( this );
        mesh.name = name;
        mesh.hideFlags = HideFlags.HideAndDontSave;

        MeshFilter mf = GetComponent<MeshFilter>();
        mf.sharedMesh = mesh;
    }

    private void deallocateMesh()
    {
        MeshUtility.destroy( ref mesh );
    }

    private void buildMesh( bool _force = false )
    {
        // Runs first so every rebuild also sets the X scale to Y scale × ratio; for example ratio
        // 2 with Y scale 3 gives X 6.
        constrainScale();

        if ( meshData == null )
            meshData = new MeshData( 1 );

        // A uvSize rectangle centred on the origin and then moved by meshPivot; size (1,1) and
        // pivot 0 give corners (-0.5,-0.5), (-0.5,0.5), (0.5,0.5), (0.5,-0.5) in the order
        // bottom-left, top-left, top-right, bottom-right.
        Vector2 pos = -0.5f * uvSize + meshPivot;
        meshData.vertices[0] = pos;
        meshData.vertices[1] = pos + new Vector2( 0, uvSize.y );
        meshData.vertices[2] = pos + uvSize;
        meshData.vertices[3] = pos + new Vector2( uvSize.x, 0 );

        // A squash of nearly 0 leaves the rectangle alone. X anchors slide the top or bottom edge
        // along X and Y anchors slide the left or right edge along Y; XMiddle with 0.2 moves the
        // bottom by -0.1 and the top by +0.1.
        if ( !squash.approx( 0.0f, 1e-6f ) )
        {
            switch ( squashAnchor )
            {
                case PlaneXY.SquashAnchor.XBottom:
                    meshData.vertices[1].x += this.squash;
                    meshData.vertices[2].x += this.squash;
                    break;

                case PlaneXY.SquashAnchor.XMiddle:
                    float halfX = this.squash * 0.5f;
                    meshData.vertices[0].x -= halfX;
                    meshData.vertices[1].x += halfX;
                    meshData.vertices[2].x += halfX;
                    meshData.vertices[3].x -= halfX;
                    break;

                case PlaneXY.SquashAnchor.XTop:
                    meshData.vertices[0].x -= this.squash;
                    meshData.vertices[3].x -= this.squash;
                    break;

                case PlaneXY.SquashAnchor.YLeft:
                    meshData.vertices[2].y += this.squash;
                    meshData.vertices[3].y += this.squash;
                    break;

                case PlaneXY.SquashAnchor.YMiddle:
                    float halfY = this.squash * 0.5f;
                    meshData.vertices[0].y -= halfY;
                    meshData.vertices[1].y -= halfY;
                    meshData.vertices[2].y += halfY;
                    meshData.vertices[3].y += halfY;
                    break;

                case PlaneXY.SquashAnchor.YRight:
                    meshData.vertices[0].y -= this.squash;
                    meshData.vertices[1].y -= this.squash;
                    break;

                default: throw new ArgumentOutOfRangeException();
            }
        }

        // uvSize sets both the mesh size and the texture span; uvPosition (0.25, 0) gives uv0
        // (-0.25, 0).
        Vector2 uvOffset = -this.uvPosition;
        meshData.uvs[0] = uvOffset;
        meshData.uvs[1] = uvOffset + new Vector2( 0, uvSize.y );
        meshData.uvs[2] = uvOffset + uvSize;
        meshData.uvs[3] = uvOffset + new Vector2( uvSize.x, 0 );

        Color color = combinedColor;

        // Mathf.Cos and Mathf.Sin take radians, and the angle is negated before each UV is rotated
        // around uvPivot.
        float c = Mathf.Cos( -uvAngle );
        float s = Mathf.Sin( -uvAngle );

        for ( int i = 0; i < 4; i++ )
        {
            meshData.uvs[i] = meshData.uvs[i].rotateAround( uvPivot, c, s );
            meshData.colors[i] = color;
        }

        meshData.apply( mesh );
    }

    private void constrainScale()
    {
        if ( !constrainRatio )
            return;

        // Sets the X scale from the Y scale and the ratio; the Y scale is never changed.
        this.transform.localScaleX( this.transform.localScaleY() * this.ratio );
    }
}
