// Stand-in for UIToggle (NGUI): a check box; a click flips it, and any change of value runs its onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] private bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue != value)
			{
				mValue = value;
				EventDelegate.Execute(onChange);
			}
		}
	}

	protected virtual void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}
