/*
 * A sprite drawn as a single four-vertex quad on its own MeshFilter and MeshRenderer.
 * CreateBtmSprite makes the GameObject, adds the component (Awake caches the transform, position
 * and rotation), then parents it, assigns a material and forces the position. LoadGraphics then
 * builds a quad centred on the pivot and applies the colour. Position and rotation setters keep
 * cached copies and write to the transform only when a value changes. Orientate reshapes the quad
 * into a band of sprite width between two world points, optionally clamped in length and with UVs
 * tiled along it. The empty virtual methods are hooks for subclasses.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BtmSprite : MonoBehaviour {
	/// <summary>
	/// Half of the size after LoadGraphics, so the quad is centred on the transform.
	/// </summary>
	protected Vector3 m_pivot = Vector3.zero;

	protected GameObject m_owner;
	protected Transform m_transform;
	protected MeshFilter m_meshFilter;
	protected MeshRenderer m_meshRenderer;
	protected Mesh m_mesh;
	protected Material m_material;

	protected Vector2 m_size = Vector2.zero;
	protected Color m_color = Color.white;

	protected bool m_bVisible = true;

	/// <summary>
	/// UvOffset and UvScale are read only by Orientate.
	/// </summary>
	protected float m_uvOffset;

	protected float m_uvScale = 1f;

	protected Vector3 m_rotation;
	protected Vector3 m_position;

	protected float m_customEndingDepth;
	protected float m_customStartingDepth;

	/// <summary>
	/// Reused buffers, rewritten and assigned to the mesh on every build or orientation.
	/// </summary>
	protected readonly Vector3[] vertices = new Vector3[4];
	protected readonly Vector2[] uvs = new Vector2[4];

	/// <summary>
	/// Fetched lazily from the default block palette the first time any instance gets a null
	/// material, then shared by all instances.
	/// </summary>
	protected static Material m_SharedMaterial = null;

	public GameObject Root {
		get { return m_owner; }
	}

	public Transform RootTR {
		get { return m_transform; }
	}
	
	/* transform data compared to parent*/
	public float rz {
		get {
			return m_rotation.z;
		}
		set {
			_setRotation(value);
		}
	}

	public float x {
		get {
			return m_position.x;
		}
		set {
			_setPosition(value, m_position.y);
		}
	}
	
	public float y {
		get {
			return m_position.y;
		}

		set {
			_setPosition(m_position.x, value);
		}
	}

	public float z {
		get {
			return m_position.z;
		}

		set {
			if (value != m_position.z)
			{
				m_position.z = value;
				m_transform.localPosition = m_position;
			}
		}
	}

	public bool Visible {
		get {
			return m_bVisible;
		}
		
		set {
			if (m_bVisible != value) {
				m_bVisible = value;
				m_meshRenderer.enabled = value;
			}
		}
	}

	public float UvScale {
		get { return m_uvScale; }
		set {
			if (m_uvScale != value) {
				m_uvScale = value;
			}
		}
	}

	public float UvOffset {
		get { return m_uvOffset; }
		set { m_uvOffset = value; }
	}

	public void SetPosition(float _x, float _y, bool _bForce = false) {
		_setPosition(_x, _y, _bForce);
	}
	
	/// <summary>
	/// _bForce writes even when the cached value matches. CreateBtmSprite needs this because
	/// setting Transform.parent keeps the world position, which changes localPosition while
	/// m_position still holds the value cached in Awake.
	/// </summary>
	protected void _setPosition(float _x, float _y, bool _bForce = false) {
		if (_bForce || m_position.x != _x || m_position.y != _y)
		{
			m_position.x = _x;
			m_position.y = _y;

			m_transform.localPosition = m_position;
		}
	}

	public void SetRotation(float _z) {
		_setRotation(_z);
	}
	
	/// <summary>
	/// Only z is updated. The x and y angles keep the values cached in Awake.
	/// </summary>
	protected void _setRotation(float _z) {
		if (m_rotation.z != _z)
		{
			m_rotation.z = _z;

			m_transform.localEulerAngles = m_rotation;
		}
	}
	
	// size
	public float Width { get { return m_size.x; } }
	public float Height { get {	return m_size.y; } }
	
	
	public virtual void CheckVoidOffset(bool _bCheck) {}

	public virtual void SpecificDraw() {}
	
	public virtual void SetBeamImpact(BeamImpact _impact, BeamImpact _impactStart = null) { }
	
	public virtual void AddStartOffset(bool _bStartOffset) { }
	
	public virtual void AddEndOffset(bool _bEndOffset) { }

	public virtual void SetScaleWidthTarget(float _widthTarget, float _speed, bool _bInstant) { }

	public virtual bool ScaleWidthTargetReached() { return true; }

	public static BtmSprite CreateBtmSprite(string _name, GameObject _parent, Material _baseMaterialOrNil = null) {
		return CreateBtmSprite<BtmSprite>(_name, _parent, _baseMaterialOrNil);
	}
	
	/// <summary>
	/// AddComponent runs Awake at once, so the cached references exist before SetParent and
	/// SetMaterial use them. The mesh is not built until LoadGraphics, so Orientate does nothing
	/// before then.
	/// </summary>
	public static T CreateBtmSprite<T>(string _name, GameObject _parent, Material _baseMaterialOrNil = null) where T: BtmSprite
	{
		GameObject go = new GameObject(_name);
		
		T sprite = go.AddComponent<T>();
		
		sprite.SetParent(_parent);
		sprite.SetMaterial(_baseMaterialOrNil);
		
		sprite._setPosition(0f, 0f, true);
		
		return sprite;
	}

	/* graphics part */
	void Awake() {
		m_owner = gameObject;
		
		m_meshFilter = m_owner.GetComponent<MeshFilter>();
		m_meshRenderer = m_owner.GetComponent<MeshRenderer>();
		
		m_transform = m_owner.transform;
		m_position = m_transform.localPosition;
		m_rotation = m_transform.localEulerAngles;
	}

	/// <summary>
	/// A null material selects the shared palette material. The choice is remembered, and
	/// _buildMesh reapplies it.
	/// </summary>
	public void SetMaterial(Material _material) {
		m_material = _material;
		if (_material != null) {
			m_meshRenderer.material = _material;
		} else {
			if (m_SharedMaterial == null) {
				m_SharedMaterial = BtmMain.Instance.GameplayTable.m_defaultBlockPalette.m_btmSpriteSharedMaterial;
			}
			m_meshRenderer.material = m_SharedMaterial;
		}
	}

	/// <summary>
	/// With a null parent the object stays at the root and keeps its layer.
	/// </summary>
	protected void SetParent(GameObject _parent) {
		if (_parent != null) {
			m_transform.parent = _parent.transform;
			m_owner.layer = _parent.layer;
		}
	}

	public void Destroy() {
		_destroy();
	}

	/// <summary>
	/// Clearing m_owner makes repeated calls do nothing. The mesh itself is freed in OnDestroy.
	/// </summary>
	protected void _destroy() {
		if (m_owner != null) {
			GameObject.Destroy(m_owner);
			m_owner = null;
		}
	}

	protected virtual void OnDestroy() {
		MeshUtility.destroy(ref m_mesh);
	}

	/// <summary>
	/// For _w = 2 and _h = 4, the pivot is (1, 2), so the quad spans x from -1 to 1 and y from 2 to
	/// -2. The colour is applied after the build, and _setColor skips it if it matches the current
	/// colour.
	/// </summary>
	public void LoadGraphics(float _w, float _h, Color _color) {
		m_size.x = _w;
		m_size.y = _h;
		
		m_pivot.x = _w * .5f;
		m_pivot.y = _h * .5f;

		_buildMesh();
		
		_setColor(_color);
	}
	
	/// <summary>
	/// Inputs are world points. They are made relative to the transform's world position only, so
	/// rotation and scale are not taken into account. A zero-length segment collapses all four
	/// vertices onto the start point.
	/// </summary>
	public virtual void Orientate(float _startx, float _starty, float _endx, float _endy, float _maxDist) {
		if (m_mesh == null) {
			return;
		}

		Vector3 dir = Vector3.zero;
		
		dir.x = _endx - _startx;
		dir.y = _endy - _starty;
		
		float fMagSqr = dir.sqrMagnitude;

		if (fMagSqr > 0f) {
			dir.Normalize();
			
			if (_maxDist > 0f) {
				// Clamping keeps the direction and shortens the length. For a start of (0, 0), an
				// end of (6, 8) and _maxDist 5, the squared length is 100, which exceeds 25, so
				// the end becomes (3, 4).
				if (fMagSqr > _maxDist * _maxDist) {
					_endx = _startx + dir.x * _maxDist;
					_endy = _starty + dir.y * _maxDist;
				}
			}
			
			Vector3 posMem = m_transform.position;

			_startx -= posMem.x;
			_starty -= posMem.y;
			
			_endx -= posMem.x;
			_endy -= posMem.y;
			
			// Crossing the direction with +z gives its perpendicular; (1, 0) yields (0, -1).
			// Scaled by half the width, it places vertices 0 and 1 either side of the start and
			// vertices 2 and 3 either side of the end.
			Vector3 normalY = Vector3.Cross(dir, Vector3.forward);

			normalY.x *= Width * .5f;
			normalY.y *= Width * .5f;

			vertices [0].x = _startx + normalY.x;
			vertices [0].y = _starty + normalY.y;

			vertices [1].x = _startx - normalY.x;
			vertices [1].y = _starty - normalY.y;

			vertices [2].x = _endx + normalY.x;
			vertices [2].y = _endy + normalY.y;

			vertices [3].x = _endx - normalY.x;
			vertices [3].y = _endy - normalY.y;
		} else {
			for (int iI = 0; iI < vertices.Length; ++iI) {
				vertices[iI].x = _startx;
				vertices[iI].y = _starty;
			}
		}

		// UVs are rewritten only when tiling is active; otherwise the previous UVs stay. Tiling
		// length is the larger axis distance between corners 0 and 3, times the scale. With scale
		// 0.5 and a span of 10 along x, v runs from the offset to the offset plus 5.
		if (m_uvScale != 1f || UvOffset > 0f) {
			float uvWidth = m_uvScale;

			float dx = Mathf.Abs(vertices[3].x - vertices[0].x);
			float dy = Mathf.Abs(vertices[3].y - vertices[0].y);

			if (dx > dy) {
				uvWidth *= dx;
			} else {
				uvWidth *= dy;
			}

			uvs[0] = new Vector2(0f, UvOffset);
			uvs[1] = new Vector2(1f, UvOffset);
			uvs[2] = new Vector2(0f, (uvWidth * 1f) + UvOffset);
			uvs[3] = new Vector2(1f, (uvWidth * 1f) + UvOffset);

			m_mesh.uv = uvs;
		}
		
		m_mesh.vertices = vertices;
		m_mesh.RecalculateBounds();
	}

	public void SetColor(Color _color) {
		_setColor(_color);
	}

	public Color GetColor() {
		return m_color;
	}
	
	public void SetLayer(int _layerID) {
		m_transform.gameObject.layer = _layerID;
	}
	
	/// <summary>
	/// The mesh is created once and reused. Vertices run top-left, top-right, bottom-left,
	/// bottom-right to match Quad.triangles.
	/// </summary>
	protected void _buildMesh() {
		if (m_mesh == null) {
			m_mesh = MeshUtility.create(this);
			
			m_mesh.hideFlags = HideFlags.DontSave;
		}
		
		vertices[0] = new Vector3(0f - m_pivot.x, 0f + m_pivot.y, 0f);
		vertices[1] = new Vector3(m_size.x - m_pivot.x, 0f + m_pivot.y, 0f);
		vertices[2] = new Vector3(0f - m_pivot.x, -m_size.y + m_pivot.y, 0f);
		vertices[3] = new Vector3(m_size.x - m_pivot.x, -m_size.y + m_pivot.y, 0f);
		
		m_mesh.vertices = vertices;
		
		uvs[0] = new Vector2(0f, 1f);
		uvs[1] = new Vector2(1f, 1f);
		uvs[2] = new Vector2(0f, 0f);
		uvs[3] = new Vector2(1f, 0f);
		
		m_mesh.uv = uvs;
		m_mesh.triangles = Quad.triangles;
		m_mesh.normals = Quad.normals;
		
		m_mesh.colors32 = Quad.colors(m_color);
		
		m_mesh.RecalculateBounds();
		
		m_meshFilter.sharedMesh = m_mesh;
		
		// Keeps the material given to SetMaterial, or the shared one when none was given.
		m_meshRenderer.material = m_material != null ? m_material : m_SharedMaterial;
	}
	
	/// <summary>
	/// Writes to m_mesh, so LoadGraphics must run before any colour other than the current one is
	/// set.
	/// </summary>
	protected virtual void _setColor(Color _color) {
		if (_color == m_color) {
			return;
		}
		
		m_color = _color;
		
		m_mesh.colors32 = Quad.colors(m_color);
	}

	public void SetCustomEndingDepth(float _depth)
	{
		m_customEndingDepth = _depth;
	}

	public void SetCustomStartingDepth(float _depth)
	{
		m_customStartingDepth = _depth;
	}
}
