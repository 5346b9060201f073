/*
 * On Awake, this component sets itself as Manager.camera.
 */
using UnityEngine;

public class CameraEffectManager : BaseMonoBehaviour
{
	protected void Awake()
	{
		Manager.camera = this;
	}
}
