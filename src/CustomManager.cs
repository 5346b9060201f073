/*
 * Registers the component as Manager.custom when Unity calls its Awake.
 */
using UnityEngine;

public class CustomManager : BaseMonoBehaviour
{
	protected void Awake()
	{
		Manager.custom = this;
	}
}
