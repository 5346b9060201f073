/*
 * Empty component with only a constructor; it holds no state and does nothing.
 */
using UnityEngine;

public class GenerateBackgroundFromPsd : BaseMonoBehaviour 
{
	public GenerateBackgroundFromPsd()
	{
	}
}
