/*
 * Builds a vignette frame of eight quads, four corners and four edges, around a horizontalLength
 * by verticalLenght rectangle centred on the object, and assigns the mesh to the MeshFilter. It is
 * rebuilt on Awake, on inspector edits (also in edit mode) and when scale is set. Setting color
 * recolours and reapplies the existing mesh without rebuilding it, so Awake must have created
 * proceduralMesh first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Vignetting : BaseMonoBehaviour {
	private ProceduralMesh proceduralMesh;

	public float cornerWidth = 1f;
	public float horizontalLength = 1f;
	public float verticalLenght = 1f;
	
	private Color meshColor = Color.black;
	
	void Awake() {
		buildMesh();
	}
	
	void OnValidate() {
		buildMesh();
	}

	/* interface data */
	public Color color {
		get {
			return meshColor;
		}
		set {
			meshColor = value;
			
			proceduralMesh.setColor(value);
			proceduralMesh.apply();
			GetComponent<MeshFilter>().sharedMesh = proceduralMesh.mesh;
		}
	}
	
	public bool visible {
		get {
			return renderer.enabled;
		}
		set {
			renderer.enabled = value;
		}
	}

	/// <summary>
	/// The setter doubles x and the getter halves it, so reading scale and writing it back keeps the
	/// width.
	/// </summary>
	public Vector3 scale {
		get {
			return new Vector3(horizontalLength * 0.5f, verticalLenght, 1f);
		}
		set {
			horizontalLength = value.x * 2f;
			verticalLenght = value.y;

			buildMesh();
		}
	}
	
	/* implementation */
	void buildMesh() {
		if (proceduralMesh == null) {
			proceduralMesh = new ProceduralMesh();
			proceduralMesh.init(this);
		} else {
			proceduralMesh.clear();
		}

		// The inner spans are what is left between the two corners. For horizontalLength 10 and
		// cornerWidth 1, midIn is 8 and the x offset is -1 - 4 = -5, which moves the frame from
		// 0..10 to -5..5. A length below twice cornerWidth makes its span negative.
		float midIn = horizontalLength - 2f*cornerWidth;
		float midVert = verticalLenght - 2f*cornerWidth;
		
		Vector2 screenCenterOffset = new Vector2(-cornerWidth - midIn*.5f, -cornerWidth - midVert*.5f);

		//top left
		proceduralMesh.addQuad(new Rect(0f, 0f, cornerWidth, cornerWidth), new Rect(0f, 0f, 1f, 1f), screenCenterOffset, false, true);	
	
		//top middle
		proceduralMesh.addQuad(new Rect(cornerWidth, 0f, midIn, cornerWidth), new Rect(1f, 0f, 1f, 1f), screenCenterOffset, false, true);	
		
		//top right
		proceduralMesh.addQuad(new Rect(cornerWidth + midIn, 0f, cornerWidth, cornerWidth), new Rect(0f, 0f, 1f, 1f), screenCenterOffset, true, true);	
		
		//right
		proceduralMesh.addQuad(new Rect(cornerWidth + midIn, cornerWidth, cornerWidth, midVert), new Rect(0f, 0f, 1f, 0f), screenCenterOffset, true, false);	

		//bottom right
		proceduralMesh.addQuad(new Rect(cornerWidth + midIn, cornerWidth + midVert, cornerWidth, cornerWidth), new Rect(0f, 0f, 1f, 1f), screenCenterOffset, true, false);	
	
		//bottom middle
		proceduralMesh.addQuad(new Rect(cornerWidth, cornerWidth + midVert, midIn, cornerWidth), new Rect(1f, 0f, 1f, 1f), screenCenterOffset, false, false);	
		
		//left
		proceduralMesh.addQuad(new Rect(0f, cornerWidth, cornerWidth, midVert), new Rect(0f, 0f, 1f, 0f), screenCenterOffset, false, false);	

		//bottom left
		proceduralMesh.addQuad(new Rect(0f, cornerWidth + midVert, cornerWidth, cornerWidth), new Rect(0f, 0f, 1f, 1f), screenCenterOffset, false, false);	

		// Reapplies the current colour, so a rebuild keeps the last colour set.
		proceduralMesh.setColor(color);
		proceduralMesh.apply();
		GetComponent<MeshFilter>().sharedMesh = proceduralMesh.mesh;
	}
}
