/*
 * Rotates a decoration about Z to one of four directions, measured from the angles it had at
 * Awake, and records that direction. The three flags feed only OrientationAllowed; Orientate does
 * not read them.
 */
using UnityEngine;

public class DecorationItem : BaseMonoBehaviour 
{
	private eDirection orientation;
	public eDirection Orientation { get { return orientation; } }
	
	public bool sRotateAllowed;
	public bool eRotateAllowed;
	public bool wRotateAllowed;

	Transform tr;
	Vector3 startAngle;

	void Awake()
	{
		tr = gameObject.transform;
		startAngle = tr.eulerAngles;	
	}

	public bool OrientationAllowed 
	{
		get
		{
			return sRotateAllowed || eRotateAllowed || wRotateAllowed;
		}
	}

	public void Orientate(eDirection newOrientation)
	{
		Vector3 ea = startAngle;	
		switch (newOrientation)
		{
			case eDirection.North:
			ea.z = 0;
			break;
			case eDirection.East:
				ea.z = -90;
			break;
			case eDirection.West:
				ea.z = 90;
			break;
			case eDirection.South:
				ea.z = 180;
				break;
		}

		tr.eulerAngles = ea;

		orientation = newOrientation;
	}
}
