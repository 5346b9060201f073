/*
 * Chapter box whose unlock stops the current animation and plays the unlock animation. It waits
 * for the unlock animation's length and then destroys the box's game object.
 */
using System.Collections;

using UnityEngine;

public class MenuChapterBox : MenuChapter
{
	public AnimationGroup unlock;

	public override void unlockAndDie()
	{
		StartCoroutine(this.unlockAndDieCoroutine());
	}

	private IEnumerator unlockAndDieCoroutine()
	{
		this.animation.Stop();
		this.unlock.play(false);

		yield return new WaitForSeconds(this.unlock.length);

		Destroy(this.gameObject);
	}
}
