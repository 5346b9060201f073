// Stand-in for tk2dSprite (2D Toolkit): draws one sprite of a collection by building its mesh (positions scaled
// by scale, texture coordinates, colours, triangles) into the object's MeshFilter and setting the renderer's
// material. Setting color, scale or spriteId updates the mesh at once; values changed on the fields directly
// (by the inspector or a copy) are taken up by the next Update.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;
	[SerializeField] protected int _spriteId = 0;

	[NonSerialized] protected Mesh mesh;
	[NonSerialized] protected Vector3[] meshVertices;
	[NonSerialized] protected Color32[] meshColors;

	// The values the mesh was last made from.
	[NonSerialized] private tk2dSpriteCollectionData m_builtCollection;
	[NonSerialized] private int m_builtSpriteId = -1;
	[NonSerialized] private Color m_builtColor;
	[NonSerialized] private Vector3 m_builtScale;

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			m_builtColor = value;
			UpdateColors();
		}
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			m_builtScale = value;
			UpdateVertices();
		}
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			if (value != _spriteId)
			{
				_spriteId = value;
				commitSprite();
			}
		}
	}

	// Drawn when the renderer is enabled and the object active; setting it switches the renderer.
	public bool Visible
	{
		get
		{
			Renderer spriteRenderer = GetComponent<Renderer>();
			return spriteRenderer != null && spriteRenderer.enabled && gameObject.activeInHierarchy;
		}
		set
		{
			Renderer spriteRenderer = GetComponent<Renderer>();
			if (spriteRenderer != null)
			{
				spriteRenderer.enabled = value;
			}
		}
	}

	// Null while there is no collection or the id is outside it.
	protected tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (collection == null || collection.spriteDefinitions == null || _spriteId < 0 || _spriteId >= collection.spriteDefinitions.Length)
			{
				return null;
			}
			return collection.spriteDefinitions[_spriteId];
		}
	}

	// Every sprite, a copy too, starts with a mesh of its own.
	protected virtual void Awake()
	{
		mesh = null;
		rememberBuilt();
		if (CurrentSprite != null)
		{
			Build();
		}
	}

	protected virtual void Update()
	{
		if (collection != m_builtCollection || _spriteId != m_builtSpriteId)
		{
			commitSprite();
			return;
		}
		if (_scale != m_builtScale)
		{
			m_builtScale = _scale;
			UpdateVertices();
		}
		if (_color != m_builtColor)
		{
			m_builtColor = _color;
			UpdateColors();
		}
	}

	// Shows sprite _newSpriteId of _collection (an animation frame may come from another collection).
	protected void SwitchCollectionAndSprite(tk2dSpriteCollectionData _collection, int _newSpriteId)
	{
		if (_collection == collection && _newSpriteId == _spriteId)
		{
			return;
		}
		collection = _collection;
		_spriteId = _newSpriteId;
		commitSprite();
	}

	private void commitSprite()
	{
		rememberBuilt();
		OnSpriteIdChanged();
	}

	private void rememberBuilt()
	{
		m_builtCollection = collection;
		m_builtSpriteId = _spriteId;
		m_builtColor = _color;
		m_builtScale = _scale;
	}

	protected virtual void OnSpriteIdChanged()
	{
		UpdateGeometry();
	}

	protected virtual void UpdateGeometry()
	{
		if (CurrentSprite != null)
		{
			Build();
		}
	}

	public virtual void Build()
	{
		tk2dSpriteDefinition definition = CurrentSprite;
		if (definition == null)
		{
			return;
		}
		int vertexCount = definition.positions.Length;
		Array.Resize(ref meshVertices, vertexCount);
		Array.Resize(ref meshColors, vertexCount);
		SetPositions(meshVertices);
		SetColors(meshColors);

		if (!mesh)
		{
			mesh = new Mesh();
			mesh.hideFlags = HideFlags.HideAndDontSave;
		}
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		filter.sharedMesh = mesh;

		// Cleared first so the new triangles never index past the old vertex count.
		mesh.Clear();
		mesh.vertices = meshVertices;
		mesh.colors32 = meshColors;
		mesh.uv = (Vector2[])definition.uvs.Clone();
		mesh.triangles = (int[])definition.indices.Clone();
		mesh.RecalculateBounds();
		UpdateMaterial();
	}

	protected virtual void UpdateVertices()
	{
		if (!mesh || CurrentSprite == null)
		{
			return;
		}
		SetPositions(meshVertices);
		mesh.vertices = meshVertices;
		mesh.RecalculateBounds();
	}

	protected void UpdateColors()
	{
		if (!mesh || meshColors == null)
		{
			return;
		}
		SetColors(meshColors);
		mesh.colors32 = meshColors;
	}

	// The definition's positions scaled by scale, as far as both arrays reach.
	protected virtual void SetPositions(Vector3[] _vertices)
	{
		tk2dSpriteDefinition definition = CurrentSprite;
		int count = Math.Min(definition.positions.Length, _vertices.Length);
		for (int i = 0; i < count; i++)
		{
			Vector3 p = definition.positions[i];
			_vertices[i] = new Vector3(p.x * _scale.x, p.y * _scale.y, p.z * _scale.z);
		}
	}

	protected void SetColors(Color32[] _dest)
	{
		Color32 c = _color;
		for (int i = 0; i < _dest.Length; i++)
		{
			_dest[i] = c;
		}
	}

	// The renderer draws with the material of the current sprite's atlas.
	protected void UpdateMaterial()
	{
		tk2dSpriteDefinition definition = CurrentSprite;
		Renderer spriteRenderer = GetComponent<Renderer>();
		if (definition != null && spriteRenderer != null && definition.material != null && spriteRenderer.sharedMaterial != definition.material)
		{
			spriteRenderer.sharedMaterial = definition.material;
		}
	}
}
