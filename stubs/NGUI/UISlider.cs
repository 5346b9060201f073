// Stand-in for UISlider (NGUI): a value from 0 to 1, snapped to numberOfSteps positions when there are two or more;
// any change of value runs its onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int numberOfSteps = 0;
	[SerializeField] private float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float newValue = Mathf.Clamp01(value);
			if (numberOfSteps > 1)
			{
				newValue = (float)Mathf.RoundToInt(newValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			if (mValue != newValue)
			{
				mValue = newValue;
				EventDelegate.Execute(onChange);
			}
		}
	}
}
