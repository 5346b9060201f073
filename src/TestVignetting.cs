/*
 * Test switch for a Vignetting object. NextMode cycles None, Sprite, MeshCorner and back to None.
 * applyMode runs on Start and on inspector edits, and activates vignettingMesh only in MeshCorner;
 * both None and Sprite deactivate it. The color and scale properties pass straight through to the
 * Vignetting.
 */
using UnityEngine;

public class TestVignetting : BaseMonoBehaviour {
	public Vignetting vignettingMesh;

	public Mode mode = Mode.MeshCorner;

	// Use this for initialization
	void Start() {
		applyMode();
	}

	void OnValidate() {
		applyMode();
	}

	/* interface data */
	public Color color {
		get {
			return vignettingMesh.color;
		}
		set {
			vignettingMesh.color = value;
		}
	}
	
	public Vector3 scale {
		get {
			return vignettingMesh.scale;
		}
		set {
			vignettingMesh.scale = value;
		}
	}
	
	public void NextMode() {
		switch (mode) {
			case Mode.None: {
				SetMode(Mode.Sprite);
			} break;		
			
			case Mode.Sprite: {
				SetMode(Mode.MeshCorner);
			} break;
			
			case Mode.MeshCorner: {
				SetMode(Mode.None);
			} break;
		}
	}
	
	public void SetMode(Mode _mode) {
		mode = _mode;
		applyMode();
	}
	
	void applyMode() {
		switch (mode) {
			case Mode.None: {
				vignettingMesh.gameObject.SetActive(false);
				break;
			}
			
			case Mode.MeshCorner: {
				vignettingMesh.gameObject.SetActive(true);
				break;
			}
			
			case Mode.Sprite: {
				vignettingMesh.gameObject.SetActive(false);
				break;
			}
		}
	}

	public enum Mode {
		None,
		Sprite,
		MeshCorner
	}
}
