/*
 * Shows text labels at world positions by placing pooled UILabel instances in the GUI camera's
 * space. Begin returns every label in use to the pool and fetches the main game camera, so it must
 * run before DrawLabel. Each visible DrawLabel takes a pooled label or a new prefab instance under
 * this object, and that label stays shown until the next Begin or ClearAll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameLabelManager : BaseMonoBehaviour
{
	public UILabel PrefabLabel;
	public Camera GUICamera;
	
	private BtmCamera ingameCamera;
	private Stack<UILabel> labelPool;
	private List<UILabel> usedLabels;

	public IngameLabelManager ()
	{
		labelPool = new Stack<UILabel>(10);
		usedLabels = new List<UILabel>(10);
	}

	void Awake()
	{
		Manager.ingameLabel  = this;
	}

	public void ClearAll()
	{
		_clearUsedLabel();
	}

	public void Begin()
	{
		_clearUsedLabel();
		//setup the label camera
		ingameCamera = BtmMain.Instance.MainCamera;
	}

	/// <summary>
	/// Points outside the game camera are skipped; the others are projected to the screen by the
	/// game camera, then into the GUI camera's world, with z fixed at 100.
	/// </summary>
	public void DrawLabel(float _x, float _y, string _text, Color _color)
	{
		if(ingameCamera.Contains(_x, _y))
		{
			UILabel label = _getLabel ();
			Vector3 p = ingameCamera.m_MainCamera.WorldToScreenPoint(new Vector3(_x, _y, 0.0f));
			p = GUICamera.ScreenToWorldPoint(p);
			p.z = 100.0f;
			label.gameObject.transform.position = p;
			label.color = _color;
			label.text = _text;
		}
	}

	public void End()
	{

	}

	private void _clearUsedLabel()
	{
		//return the labels in the label pool
		if(usedLabels.Count == 0)
			return;

		foreach(UILabel label in usedLabels)
			_returnToPool(label);

		usedLabels.Clear();
	}

	private UILabel _getLabel()
	{
		UILabel l = null;
		if(labelPool.Count > 0)
		{
			l = labelPool.Pop ();
		}
		else
		{
			l = GameObject.Instantiate(PrefabLabel);
			l.transform.parent = gameObject.transform;
		}
		l.gameObject.SetActive(true);
		usedLabels.Add(l);
		return l;
	}

	private void _returnToPool(UILabel _label)
	{
		_label.gameObject.SetActive (false);
		labelPool.Push (_label);
	}
}
