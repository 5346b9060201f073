/*
 * Holds references for a cannon and chooses the centre sprite's animation from a mode.
 */
using UnityEngine;
public class Canon : MonoBehaviour {

	public enum eMode
	{
		Auto,
		Manu,
		Multi
	}
	public CanonAnimationPlayer AnimationPlayer;
	public tk2dAnimatedSprite	CenterAnimSprite;
	public Transform AttractionPoint;

	public void PlayCenterAnim( eMode _mode,bool _bEmpty )
	{
		switch( _mode )
		{
		case eMode.Auto:
			CenterAnimSprite.Play( "auto" );
			break;
		case eMode.Manu:
			// Only manual mode uses the empty flag: it selects the pressed animation.
			if( _bEmpty ) CenterAnimSprite.Play( "manu_pressed" );
			else CenterAnimSprite.Play( "manu" );
			break;
		case eMode.Multi:
			CenterAnimSprite.Play( "multi" );
			break;
		}
	}
}
