/*
 * Puts itself into Manager.update when Unity calls Awake on the component.
 */
using UnityEngine;

public class UpdateManager : BaseMonoBehaviour
{
	protected void Awake()
	{
		Manager.update = this;
	}
}
