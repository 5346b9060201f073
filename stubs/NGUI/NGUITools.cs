// Stand-in for NGUITools (NGUI): SetActive switches an object on together with everything under it, or switches it off.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}
		if (state)
		{
			activateTree(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	private static void activateTree(Transform _transform)
	{
		_transform.gameObject.SetActive(true);
		for (int i = 0; i < _transform.childCount; i++)
		{
			activateTree(_transform.GetChild(i));
		}
	}
}
