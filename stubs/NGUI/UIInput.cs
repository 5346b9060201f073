// Stand-in for UIInput (NGUI): a text entry field; the host types into it by setting value.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] private string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? string.Empty; }
	}
}
