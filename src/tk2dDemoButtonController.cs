/*
 * Each frame, rotates the object about its local up axis at four degrees per second either way, or
 * holds it still, as the spin methods set.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour {
	private float spinSpeed = 0.0f;
	
	void Update () {
		transform.Rotate(Vector3.up, spinSpeed * Time.deltaTime);
	}
	
	void SpinLeft() {
		spinSpeed = 4.0f;
	}
	
	void SpinRight() {
		spinSpeed = -4.0f;
	}
	
	void StopSpinning() {
		spinSpeed = 0.0f;
	}
}
