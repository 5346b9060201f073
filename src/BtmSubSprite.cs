/*
 * Splits a beam quad into slices of about one grid unit and draws each slice as its own mesh, so
 * each slice gets its own depth along the beam. Orientate rebuilds the slices from the base quad's
 * vertices and uvs, recycles old meshes through a pool, and stores each slice's midpoint as a 0..1
 * position between the start and end centers. SpecificDraw eases the beam width toward a target,
 * turns off the MeshRenderer and issues one DrawMesh per slice, plus optional impacts at the ends.
 * SubmeshTest drives one such sprite in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtmSubSprite : BtmSprite 
{
	private const float DepthOffset = -0.5f;
	public Vector3 startCenter;
	private Vector3 endCenter;
    protected bool checkVoidOffset = false;
    BeamImpact impactEnd;
	BeamImpact impactStart;
	/// <summary>
	/// lerpCenters[i] is the 0..1 midpoint of meshes[i] between startCenter and endCenter;
	/// poolMeshes keeps meshes freed by Orientate for reuse.
	/// </summary>
	List<Mesh> meshes = new List<Mesh>(10);
	List<float> lerpCenters = new List<float>(10);
	List<Mesh> poolMeshes = new List<Mesh>(10);

	bool startOffseted = false;
	bool endOffseted = false;
	/// <summary>
	/// Width factor across the beam, stepped toward scaleTarget at scaleSpeed per second and kept
	/// in 0..1.
	/// </summary>
	protected float scaleWitdh = 1;	
	protected float scaleTarget = 1;
	protected float scaleSpeed = 1;
	protected bool scaleTargetReached = true;

    public override void CheckVoidOffset(bool _bCheck)
    {
        checkVoidOffset = _bCheck;
    }
    

	public override void SpecificDraw()
	{
		if(!Visible)
			return;

        if (meshes.Count == 0)
        {
            return;
        }

        BtmLevel level = BtmMain.Instance != null ? BtmMain.Instance.Level : null;
        // On a ground skin other than VoidWater an inactive object draws nothing; on VoidWater it
        // draws even while inactive.
        if( level != null && level.GroundSkin != BtmBlockPalette.PaletteSlot.VoidWater && !gameObject.activeInHierarchy )
        {
            return;
        }

		_updateScaleWidth();
		_checkReachTarget();
		// Only the per-slice DrawMesh calls below render the beam, not the whole quad.
		m_meshRenderer.enabled = false;

		Quaternion rot = m_transform.rotation;
		int layer = m_transform.gameObject.layer;
		Material mat = m_meshRenderer.sharedMaterial;
		Vector3 sp = m_transform.position;

		if(BtmMain.Instance != null)
		{
			Vector3 p = m_transform.position;
			int dx, dy; ActorBase.DxDyFromMove(endCenter.x - startCenter.x, endCenter.y - startCenter.y, out dx, out dy);
			float customDepth = 0.0f;
			// A nonzero dx means a horizontal beam, so the width scales y; otherwise it scales x.
			Vector3 scale = (dx != 0) ? new Vector3(1, scaleWitdh, 1) : new Vector3(scaleWitdh, 1, 1);
			//draw the mesh
			Vector3 drawp;
			int endMesh = meshes.Count-1;
			for(int i = 0; i < meshes.Count; ++i)
			{
				float center = lerpCenters[i];
                // This picks the first and last slice; with one slice and startOffseted set, t
                // becomes 0.
                if ((startOffseted && i < 1) || (endOffseted && i > (meshes.Count - 2)) )
				{
					center = startOffseted && i < 1 ? 0.0f : 1f;
					customDepth = -0.1f;
				}
				else
				{
					customDepth = 0.0f;
				}
				// Each slice takes its depth from its own snapped world midpoint, so a long beam
				// sorts cell by cell against what it crosses.
				Vector3 center3D = p + Vector3.Lerp(startCenter, endCenter, center);
                BtmGridUtil.SnapToGrid(ref center3D.x, ref center3D.y);
                DepthSorter.ComputeDepth(0, ref center3D, DepthOffset, DepthOffset);
				center3D.z += 0.05f + customDepth;
				sp.z = center3D.z;
				// Slice vertices are relative to startCenter, so all slices share this x and y and
				// differ only in z.
				drawp = sp + startCenter;



				if (checkVoidOffset)
				{
					BtmBlockBase block = (BtmBlockBase)level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, (int)center3D.y, (int)center3D.x);
					if (block != null && block.AlwaysStatic)
					{
						drawp.z = DepthSorter.GetMaxZ() + 0.1f;
					}
				}

				// Custom depths apply only when nonzero; with a single slice only the starting
				// depth applies, since i == 0 is tested first.
				if(i == 0)
				{
					if(m_customStartingDepth != 0)
						drawp.z = m_customStartingDepth;

					if(impactStart != null)
						impactStart.UpdateDraw(drawp, dx, dy, scaleWitdh);
				}
				else if(i == endMesh)
				{
					if(m_customEndingDepth != 0)
						drawp.z = m_customEndingDepth;
				}

				Graphics.DrawMesh(meshes[i], Matrix4x4.TRS(drawp, rot, scale), mat, layer);
			}
			// sp.z still holds the last slice's computed z, from before the void-offset and
			// per-slice depth overrides, unless a custom ending depth replaces it; the end impact
			// goes 0.0002 below that.
			if(impactEnd != null)
			{
				sp.x += endCenter.x;
				sp.y += endCenter.y;
				if(m_customEndingDepth != 0)
					sp.z = m_customEndingDepth;

				sp.z -= 0.0002f;
				impactEnd.UpdateDraw(sp, dx, dy, scaleWitdh);
			}
		}
		else
		{
			// Without BtmMain, slices sit at the transform position with no width scale or
			// startCenter offset, and slice i gets z = i: with 4 slices Lerp(0, 4, 0.25 * i) gives
			// 0, 1, 2, 3.
			float minZ = 0.0f;
			float maxZ = ((float)meshes.Count);
			float factor = 1.0f / (1.0f * meshes.Count);
			sp = m_transform.position;
			for(int i = 0; i < meshes.Count; ++i)
			{
				sp.z = Mathf.Lerp(minZ,maxZ,factor*i);
				Graphics.DrawMesh(meshes[i], sp, rot, mat, layer);
			}
		}
	}

	protected override void _setColor(Color _color)
	{
		base._setColor (_color);
		// Pooled meshes are not recolored here; _buildMesh colors them when they are reused.
		for(int i = 0; i < meshes.Count;++i)
		{
			meshes[i].colors32 = Quad.colors(_color);
		}
	}

	public override void SetBeamImpact(BeamImpact _impactEnd, BeamImpact _impactStart = null)
	{
		impactEnd = _impactEnd;
		impactStart = _impactStart;
	}

	public override void AddStartOffset(bool _bStartOffset)
	{
		startOffseted = _bStartOffset;
	}

	public override void AddEndOffset(bool _bEndOffset)
	{
		endOffseted = _bEndOffset;
	}

	/// <summary>
	/// The check updates scaleTargetReached at once, so an instant change reports reached right
	/// away.
	/// </summary>
	public override void SetScaleWidthTarget(float _widthTarget, float _speed,  bool _bInstant)
	{
		scaleTarget = _widthTarget;
		scaleSpeed = _speed;
		if(_bInstant)
			scaleWitdh = _widthTarget;

		_checkReachTarget();
	}

	protected void _updateScaleWidth()
	{
		if(!scaleTargetReached)
		{
			// Example: width 0, target 1, speed 2 and deltaTime 0.016 add 0.032 per frame; because
			// of the clamp, a target outside 0..1 is never reached.
			float factor = Mathf.Sign(scaleTarget - scaleWitdh);
			scaleWitdh = Mathf.Clamp(scaleWitdh + factor*(Time.deltaTime * scaleSpeed), 0, 1);
		}
	}

	protected void _checkReachTarget()
	{
		// A squared gap under 0.001 (within about 0.0316) counts as reached and, on first arrival,
		// snaps the width exactly to the target.
		float dif = scaleWitdh - scaleTarget;
		dif *= dif;
		if(dif < 0.001f)
		{
			if(!scaleTargetReached)
			{
				scaleTargetReached = true;
				scaleWitdh = scaleTarget;
			}
		}
		else
		{
			scaleTargetReached = false;
		}
	}

	public override bool ScaleWidthTargetReached()
	{
		return scaleTargetReached;
	}	

	public override void Orientate(float _startx, float _starty, float _endx, float _endy, float _maxDist)
	{
		base.Orientate(_startx, _starty, _endx, _endy, _maxDist);
		if(meshes.Count > 0)
		{
			poolMeshes.AddRange(meshes);
			meshes.Clear();
			lerpCenters.Clear();
		}
		float dx = _endx - _startx;
		float dy = _endy - _starty;
		float absDx = Mathf.Abs (dx);
		float absDy = Mathf.Abs (dy);
		// Corners 0 and 1 form the start edge and 2 and 3 the end edge; each center is the
		// midpoint of its edge.
		Vector3 originalStart = vertices[0];
		Vector3 originalStartBis = vertices[1];
		Vector3 originalEnd = vertices[2];
		Vector3 originalEndBis = vertices[3];
		
		startCenter = originalStart + (originalStartBis - originalStart) * 0.5f;
		endCenter = originalEnd + (originalEndBis - originalEnd)* 0.5f;
		
		Vector2 originalStartUv = uvs[0];
		Vector2 originalStartUvBis = uvs[1];
		Vector2 originalEndUv = uvs[2];
		Vector2 originalEndUvBis = uvs[3];
		
		float firstTileOffset = 0;
		float lastTileSize = 0;
		float middleTileSize = 0;
		
		Vector3 objectOrigin = transform.position;
		float longer = Mathf.Max(absDx, absDy);
		float startLongitudinalPos = originalStartBis.x + objectOrigin.x;
		float startLatitudinalPos = originalStartBis.y + objectOrigin.y;
		float snappedStartLongitudinalPos = startLongitudinalPos;
		float snappedStartLatitudinalPos = startLatitudinalPos;
		BtmGridUtil.SnapToGrid(ref snappedStartLongitudinalPos, ref snappedStartLatitudinalPos);
		// With d the start's distance to its snapped position on the major axis, the first slice
		// is 0.5 - d long, or 0.5 when d squared is under 0.001. Example: d = 0.2 gives 0.3.
		if(absDx > absDy)
		{
			firstTileOffset = Mathf.Abs(snappedStartLongitudinalPos - startLongitudinalPos);
		}
		else
		{
			firstTileOffset = Mathf.Abs(snappedStartLatitudinalPos - startLatitudinalPos);
		}
		if(firstTileOffset*firstTileOffset < 0.001f)
		{
			firstTileOffset = 0.5f;
		}
		else
		{ 
			firstTileOffset = 0.5f - firstTileOffset;
		}
		
		// Subtracting 0.25 keeps the last slice between 0.25 and 1.25 long whenever at least 0.25
		// remains. Example: longer 10 and first 0.5 give loop (int)9.25 = 9 and a last slice of
		// 0.5, so 11 slices.
		int loop = (int)((longer - firstTileOffset-0.25f)/(1f));
		middleTileSize = 1;
		lastTileSize = longer - middleTileSize*loop - firstTileOffset;
		
		float acc = 0;
		float t1,t2;
		// acc is the world length along the beam and tot turns it into the 0..1 range t1..t2 that
		// each slice covers, in order from start to end.
		float tot = 1f/longer;
		
		//offset vectors so the pivot is on the start
		originalStartBis = originalStartBis - startCenter;
		originalStart = originalStart - startCenter;
		originalEnd = originalEnd - startCenter;
		originalEndBis = originalEndBis - startCenter;
		
		if(firstTileOffset > 0)
		{
			t1 = acc*tot;
			acc += firstTileOffset;
			t2 = acc*tot;
			_addMesh(ref originalStartBis, ref originalStart, ref originalEndBis, ref originalEnd, ref originalStartUvBis,ref originalStartUv, ref originalEndUvBis, ref originalEndUv, t1,t2);
		}
		
		
		for  (int i = 0; i < loop; ++i)
		{
			t1 = acc*tot;
			acc += middleTileSize;
			t2 = acc*tot;
			_addMesh(ref originalStartBis, ref originalStart, ref originalEndBis, ref originalEnd, ref originalStartUvBis,ref originalStartUv, ref originalEndUvBis, ref originalEndUv, t1,t2);
		}
		
		if(lastTileSize > 0)
		{
			t1 = acc*tot;
			acc += lastTileSize;
			t2 = acc*tot;
			_addMesh(ref originalStartBis, ref originalStart, ref originalEndBis, ref originalEnd, ref originalStartUvBis,ref originalStartUv, ref originalEndUvBis, ref originalEndUv, t1,t2);
		}
		
	}

	/// <summary>
	/// The parameter names are swapped against the caller and again in the _buildMesh call, so the
	/// new quad keeps the base corner order, cut at t1 and t2.
	/// </summary>
	protected void _addMesh(ref Vector3 start, ref Vector3 startBis, ref Vector3 end , ref Vector3 endBis, ref Vector2 startUv, ref Vector2 startUvBis, ref Vector2 endUv, ref Vector2 endUvBis, float t1, float t2)
	{
		Mesh mesh = _getPoolMesh();
		_buildMesh(ref mesh, m_color, Vector3.Lerp(startBis, endBis, t1), Vector3.Lerp(start, end, t1), Vector3.Lerp(startBis, endBis, t2), Vector3.Lerp(start, end, t2), Vector2.Lerp(startUvBis, endUvBis, t1),Vector2.Lerp(startUv, endUv, t1), Vector2.Lerp(startUvBis, endUvBis, t2),Vector2.Lerp(startUv, endUv, t2));
		meshes.Add(mesh);
		lerpCenters.Add(t1+0.5f*(t2-t1));
	}

	/// <summary>
	/// A null result makes _buildMesh create a fresh mesh.
	/// </summary>
	protected Mesh _getPoolMesh()
	{
		if(poolMeshes.Count > 0)
		{
			Mesh mesh = poolMeshes[0];
			poolMeshes.RemoveAt(0);
			return mesh;
		}
		return null;
	}

    /// <summary>
    /// Pooled and live slice meshes are both destroyed with the sprite.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
		for(int i = 0;i<poolMeshes.Count;++i)
		{
			Mesh mesh = poolMeshes[i];
			MeshUtility.destroy(ref mesh);
		}
        poolMeshes.Clear();
		for(int i = 0;i<meshes.Count;++i)
		{
			Mesh mesh = meshes[i];
			MeshUtility.destroy(ref mesh);
		}
		meshes.Clear();
    }


	protected void _buildMesh(ref Mesh mesh, Color _color, Vector3 start, Vector3 startBis, Vector3 end , Vector3 endBis, Vector2 startUv, Vector2 startUvBis, Vector2 endUv, Vector2 endUvBis)
	{
		bool alreadyMesh = mesh != null;
		if(!alreadyMesh)
		{
			mesh = MeshUtility.create(this);
			mesh.hideFlags = HideFlags.DontSave;
		}

		// Assigning mesh.vertices and mesh.uv copies the data, so the shared Quad arrays can be
		// refilled for every slice.
		Vector3[] vertices = Quad.tmpVertices;
		vertices[0] = start;
		vertices[1] = startBis;
		vertices[2] = end;
		vertices[3] = endBis;
		mesh.vertices = vertices;
		
		Vector2[] uvs = Quad.tmpUvs; 
		uvs[0]= startUv; 
		uvs[1]= startUvBis; 
		uvs[2]= endUv; 
		uvs[3]= endUvBis; 
		mesh.uv = uvs;

		// Triangles and normals are set only at creation and reused meshes keep theirs. Colors are
		// set every time, since a pooled mesh may hold a color from before the last SetColor.
		if(!alreadyMesh)
		{
			mesh.triangles = Quad.triangles;
			mesh.normals = Quad.normals;
		}
		mesh.colors32 = Quad.colors(_color);
		// A reused mesh would otherwise keep the previous slice's bounds.
		mesh.RecalculateBounds();
	}

}

[ExecuteInEditMode]
public class SubmeshTest : MonoBehaviour
{
	BtmSubSprite subSprite;

	public Material SharedMaterial;

    [SerializeField]
    [HideInInspector]
    float offsetBegin = 0.0f;
    [SerializeField]
    [HideInInspector]
    float offsetEnd = 0.0f;
    [SerializeField]
    [HideInInspector]
    float amplitude = 10.0f;

    Vector2 start;
    Vector2 end;
    [BtmEditorLiveTweakData("OffsetBegin")]
    public float OffsetBegin 
    { 
        get { return offsetBegin; } 
        set { offsetBegin = value; _updateOrientation(); } 
    }
    [BtmEditorLiveTweakData("OffsetEnd")]
    public float OffsetEnd
    { 
        get { return offsetEnd; } 
        set { offsetEnd = value; _updateOrientation(); } 
    }
    [BtmEditorLiveTweakData("Amplitude")]
    public float Amplitude
    {
        get { return amplitude; }
        set { amplitude = value; _updateOrientation(); }
    }
    /// <summary>
    /// The getter always returns false, so each direction tweak works as a button.
    /// </summary>
    [BtmEditorLiveTweakData("Up")]
    public bool UpOrientate
    {
        get { return false; }
        set { _setOrientation(0, 0, 0, 1); }
    }
    [BtmEditorLiveTweakData("Down")]
    public bool DownOrientate
    {
        get { return false; }
        set { _setOrientation(0, 0, 0, -1); }
    }
    [BtmEditorLiveTweakData("Left")]
    public bool LeftOrientate
    {
        get { return false; }
        set { _setOrientation(0, 0, -1, 0); }
    }
    [BtmEditorLiveTweakData("Right")]
    public bool RightOrientate
    {
        get { return false; }
        set { _setOrientation(0, 0, 1, 0); }
    }

	protected void _createSprite()
	{
		if(subSprite == null)
		{
			subSprite = BtmSprite.CreateBtmSprite<BtmSubSprite>("submesh test", gameObject, SharedMaterial);
			subSprite.LoadGraphics(1f,1f, new Color(1.0f, 1.0f, 1.0f, 1.0f));
			subSprite.SetMaterial(SharedMaterial);
		}
	}

    protected void _setOrientation(float _startx, float _starty, float _endx, float _endy)
	{
        _createSprite();
		
		start.x =  _startx;
		start.y = _starty;
		end.x = _endx;
		end.y = _endy;
		
		_updateOrientation();
		
	}

    public void _updateOrientation()
    {
        // Right with Amplitude 10, OffsetBegin 0.5 and OffsetEnd 0.2 orients from (-0.5, 0) to
        // (10.2, 0). Before a direction is set there is no sprite yet to orient.
        if (subSprite == null)
            return;
        Vector2 dir = (end - start);
        dir.Normalize();
        Vector2 ofsStart = (dir * -1.0f) * OffsetBegin;
        Vector2 ofsEnd = (dir * 1.0f) * OffsetEnd;
        subSprite.Orientate(start.x*Amplitude + ofsStart.x, start.y*Amplitude + ofsStart.y, end.x * Amplitude + ofsEnd.x, end.y*Amplitude + ofsEnd.y, 100f);
    }
}
