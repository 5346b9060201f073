using UnityEngine;

/// <summary>
/// Crops the sprite to a sub-rectangle given as fractions of its vertex bounds and UV bounds.
/// </summary>
public class tk2dSubSprite : tk2dSprite {	
	// region corresponds to the region in signed (!) pixels within the definition
	// (same rules like defined for the resource "definition").
	// Minimum and maximum points of the current subregion
	public Vector3 SubRectMin = Vector3.zero;
	/// <summary>
	/// Min (0,0) with max (1,1) covers the whole sprite, and SubRectOffset shifts both corners.
	/// </summary>
	public Vector3 SubRectMax = new Vector3(1f,1f,0f);
	public Vector3 SubRectOffset = new Vector3(0f,0f,0f);

	public override void Build() {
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
		
		Vector3 subrectMin = SubRectMin + SubRectOffset;
		Vector3 subrectMax = SubRectMax + SubRectOffset;
		
		Vector3 vertRange = maxVertices - minVertices;
		// With vertices spanning x 0..10, SubRectMin.x 0.2 and SubRectMax.x 0.7 give a crop from x
		// 2 to x 7.
		Vector3 customVertMin = minVertices + Vector3Extensions.mult(vertRange, subrectMin);
		Vector3 customVertMax = minVertices + Vector3Extensions.mult(vertRange, subrectMax);
		
		for (int i=0;i<meshVertices.Length;i++) {
			Vector3 v = meshVertices[i];
			// The percentage of this vertex in relation to the whole
			percent_x = (v.x - minVertices.x) / vertRange.x;
			percent_y = (v.y - minVertices.y) / vertRange.y;
			// Lerp the position of this vertex to the new min/max
			v.x = Mathf.Lerp(customVertMin.x, customVertMax.x, percent_x);
			v.y = Mathf.Lerp(customVertMin.y, customVertMax.y, percent_y);
			meshVertices[i] = v;
		}

		// Uvs from SubRectMins
		
		Vector2 uvRange = (maxUV - minUV);
		// The UVs take the same fractions, so the texture is cropped to match the mesh.
		Vector2 customUVMin = minUV + Vector2Extensions.mult(uvRange, new Vector2(subrectMin.x, subrectMin.y));
		Vector2 customUVMax = minUV + Vector2Extensions.mult(uvRange, new Vector2(subrectMax.x, subrectMax.y));
		for (int i=0;i<finalUV.Length;i++) {
			Vector2 uv = finalUV[i];

			// The percentage of this vertex in relation to the whole
			percent_x = (uv.x - minUV.x) / uvRange.x;
			percent_y = (uv.y - minUV.y) / uvRange.y;
			// Lerp the position of this vertex to the new min/max
			uv.x = Mathf.Lerp(customUVMin.x, customUVMax.x, percent_x);
			uv.y = Mathf.Lerp(customUVMin.y, customUVMax.y, percent_y);
			finalUV[i] = uv;
		}
		
		// Gen and add mesh
		if (!mesh) {
			// Created only once, and kept out of the hierarchy and out of saved scenes.
			mesh = MeshUtility.create(this);
			mesh.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave | HideFlags.NotEditable;
		}
		// Rebound on every build so the filter always shows this mesh.
		GetComponent<MeshFilter>().sharedMesh = mesh;
		mesh.vertices = meshVertices;
		mesh.colors32 = meshColors;
		mesh.uv = finalUV;
		mesh.triangles = currentDef.indices;
		
		UpdateMaterial();
	}
}
