using UnityEngine;

/// <summary>
/// Trims a fraction off each edge by moving edge vertices inward and shifting their UVs by the same
/// fraction.
/// </summary>
public class tk2dSubSpriteSimple : tk2dSprite
{
	public float tLeft;		//percentage to subtract from left
	public float tRight;	//percentage to subtract from right
	public float tUp;		//percentage to subtract from up
	public float tDown;		//percentage to subtract from down

	/// <summary>
	/// -1 never matches a trim that passes the zero check, so the first trimmed update always
	/// rebuilds.
	/// </summary>
	private float tLeftOld = -1f;
	private float tRightOld = -1f;
	private float tUpOld = -1f;
	private float tDownOld = -1f;

	private bool isDirty() {
		return (tLeftOld != tLeft || tRightOld != tRight || tUpOld != tUp || tDownOld != tDown );
	}

	private void markAsNotDirty() {
		tLeftOld = tLeft;
		tRightOld = tRight;
		tUpOld = tUp;
		tDownOld = tDown;
	}

	protected override void UpdateVertices() {
		// The scale may have changed, so the trim is applied again even if its values did not.
		tLeftOld = -1f;
		updateVertices();
	}
	
	public override void Build() {
		base.Build();
		// The base build leaves the mesh untrimmed, as all-zero trims would.
		tLeftOld = tRightOld = tUpOld = tDownOld = 0f;
		updateVertices();
	}

	//updates vertices if something's changed.
	private void updateVertices() {
		
		// When every trim is zero or below, an earlier trim is undone by building the mesh again.
		if(tLeft<=0.0f && tRight<=0.0f && tUp<=0.0f && tDown<=0.0f) {
			if(isDirty()) {
				markAsNotDirty();
				base.Build();
			}
			return;
		}
		if(!isDirty()) return;
		// Recorded before rebuilding, so later calls skip the work until a trim value changes.
		markAsNotDirty();
		
		tk2dSpriteDefinition currentDef = collection.spriteDefinitions[spriteId];
		
		// Adjust the mesh array size
		int numVertices = currentDef.positions.Length;
		System.Array.Resize<Vector3>(ref meshVertices, numVertices);
		System.Array.Resize<Color32>(ref meshColors, numVertices);
		
		SetPositions(meshVertices);
		SetColors(meshColors);
		
		// Min and Max vertices
		Vector3 minVertices = meshVertices[0];
		Vector3 maxVertices = minVertices;
		for (int i=1;i<meshVertices.Length;i++) {
			Vector3 v = meshVertices[i];
			// X
			if (v.x > maxVertices.x) {
				maxVertices.x = v.x;
			} else if (v.x < minVertices.x) {
				minVertices.x = v.x;
			}
			// Y
			if (v.y > maxVertices.y) {
				maxVertices.y = v.y;
			} else if (v.y < minVertices.y) {
				minVertices.y = v.y;
			}
		}
		
		// Gen UV-Array
		Vector2[] finalUV =  new Vector2[currentDef.uvs.Length];
		System.Array.Copy(currentDef.uvs, finalUV, currentDef.uvs.Length);
		
		// Min and Max uvs
		Vector2 minUV = finalUV[0];
		Vector2 maxUV = finalUV[0];
		for (int i=1;i<finalUV.Length;i++) {
			Vector2 v = finalUV[i];
			// X
			if (v.x > maxUV.x) {
				maxUV.x = v.x;
			} else if (v.x < minUV.x) {
				minUV.x = v.x;
			}
			// Y
			if (v.y > maxUV.y) {
				maxUV.y = v.y;
			} else if (v.y < minUV.y) {
				minUV.y = v.y;
			}
		}
		
		float percent_x;
		float percent_y;
		
		Vector3 vertRange = maxVertices - minVertices;
		
		
		for (int i=0;i<meshVertices.Length;i++) {
			Vector3 v = meshVertices[i];
			// The percentage of this vertex in relation to the whole
			percent_x = (v.x - minVertices.x) / vertRange.x;
			percent_y = (v.y - minVertices.y) / vertRange.y;
			
			// With width 10 and tLeft 0.25, a vertex at the left edge moves right by 2.5. Because
			// of the else, a vertex is moved from at most one side per axis.
			if(percent_x<tLeft) {
				v.x += vertRange.x*tLeft;
			}else if(percent_x>1.0f-tRight) {
				v.x -= vertRange.x*tRight;
			}
			if(percent_y<tDown) {
				v.y += vertRange.y*tDown;
			}else if(percent_y>1.0f-tUp) {
				v.y -= vertRange.y*tUp;
			}
			meshVertices[i] = v;
		}
	
		Vector2 uvRange = (maxUV - minUV);
		for (int i=0;i<finalUV.Length;i++) {
			
			Vector2 uv = finalUV[i];
			
			// The percentage of this vertex in relation to the whole
			percent_x = (uv.x - minUV.x) / uvRange.x;
			percent_y = (uv.y - minUV.y) / uvRange.y;
			
			
			// For flipped definitions, left and right trims act on UV y, and up and down trims act
			// on UV x.
			if(currentDef.flipped) {
				if(percent_y<tLeft) {
					uv.y += uvRange.y*tLeft;
				}else if(percent_y>1.0f-tRight) {
					uv.y -= uvRange.y*tRight;
				}
				if(percent_x>1.0f-tUp) {
					uv.x -= uvRange.x*tUp;
				}else if(percent_x<tDown) {
					uv.x += uvRange.x*tDown;
				}
			}else {
				if(percent_x<tLeft) {
					uv.x += uvRange.x*tLeft;
				}else if(percent_x>1.0f-tRight) {
					uv.x -= uvRange.x*tRight;
				}
				if(percent_y>1.0f-tUp) {
					uv.y -= uvRange.y*tUp;
				}else if(percent_y<tDown) {
					uv.y += uvRange.y*tDown;
				}
			}
			
			finalUV[i] = uv;
		}
		
		// Reuses the mesh from the base build, and bounds are recalculated because the vertices
		// have moved inward.
		mesh.vertices = meshVertices;
		mesh.colors32 = meshColors;
		mesh.uv = finalUV;
		mesh.triangles = currentDef.indices;
		mesh.RecalculateBounds();
		
		UpdateMaterial();
	
	}
}
