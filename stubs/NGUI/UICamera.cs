// Stand-in for UICamera (NGUI): the camera that turns pointer input into widget events. No input is read here;
// the host clicks an object through UICamera.Click, which, while an enabled UICamera exists and the object's
// collider (if any) is enabled, sends "OnClick" to the object's enabled behaviours as NGUI's message does.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private static readonly List<UICamera> s_cameras = new List<UICamera>();

	protected virtual void Awake()
	{
		s_cameras.Add(this);
	}

	// False when nothing took the click: no enabled camera, an inactive object or a disabled collider.
	public static bool Click(GameObject target)
	{
		s_cameras.RemoveAll(c => c == null);
		if (target == null || !target.activeInHierarchy || !s_cameras.Exists(c => c.enabled && c.gameObject.activeInHierarchy))
		{
			return false;
		}
		BoxCollider collider = target.GetComponent<BoxCollider>();
		if (collider != null && !collider.enabled)
		{
			return false;
		}
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			if (behaviour.enabled)
			{
				sendOnClick(behaviour);
			}
		}
		return true;
	}

	private static void sendOnClick(MonoBehaviour _behaviour)
	{
		for (System.Type type = _behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			MethodInfo method = type.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(_behaviour, null);
				return;
			}
		}
	}
}
