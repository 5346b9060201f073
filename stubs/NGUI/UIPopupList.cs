// Stand-in for UIPopupList (NGUI): a drop-down list of items with the selected one as its value; choosing another value runs its onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] private string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				EventDelegate.Execute(onChange);
			}
		}
	}
}
