using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the color of UI widgets.
/// </summary>
public class MasterColor : BaseSlaveColor {}

/// <summary>
/// Colors multiply down the chain of MasterColor ancestors, so a parent with alpha 0 hides all of
/// its children.
/// </summary>
public abstract class BaseSlaveColor : BaseMonoBehaviour
{
	/// <summary>
	/// Note: It is not guaranteed that this will be called.
	/// Use <see cref="combinedColor"/> when possible instead.
	/// </summary>
	protected virtual void updateColor()
	{
	}


	/// <summary>
	/// You should never reassign this property directly. Use setParentColor instead.
	/// </summary>
	private BaseSlaveColor parent;

	/// <summary>
	/// This object's color. Combined with parent's color's if a parent exists.
	/// </summary>
	[ColorAlpha] public Color color = Color.white;



	protected BaseSlaveColor() {}

	protected virtual void findParentColor()
	{
		parent = getComponentInAncestors<MasterColor>();
	}

	/// <summary>
	/// Reassigns a new parent color.
	/// Use this instead of assigning to the parent property.
	/// </summary>
	protected static void setParentColor(BaseSlaveColor _child, BaseSlaveColor _parent)
	{
		_child.parent = _parent;
	}

	public Color combinedColor
	{
		get
		{
			// Example: a parent alpha of 0.5 and an own alpha of 0.5 give a combined alpha of
			// 0.25.
			return parent
				? parent.combinedColor * color
				: color;
		}
	}



	protected virtual void Awake()
	{
		findParentColor();
	}

	protected void onAncestorChanged()
	{
		findParentColor();
	}

	/// <summary>
	/// Fades in this element by animating the alpha to 1.
	/// Make sure the widget is initialized to alpha=0 at this time, or its color be changed again.
	/// </summary>
	public void fadeIn(float _duration, float _toAlpha = 1)
	{
		fade(_duration, 0, _toAlpha);
	}

	/// <summary>
	/// Fades out this element by animating the alpha from 1 to 0.
	/// Keeps alpha=0 after.
	/// Make sure the widget is initialized to alpha=0 at this time, or its color be changed again.
	/// </summary>
	public void fadeOut(float _duration, float _fromAlpha = 1)
	{
		fade(_duration, _fromAlpha, 0);
	}

	/// <summary>
	/// Uses Coroutine.
	/// </summary>
	public void fade(float _duration, float _fromAlpha, float _toAlpha)
	{
		// Like the color overload, a new fade stops the running one, so the last fade asked for
		// decides the final alpha.
		StopAllCoroutines();
		StartCoroutine(fadeCoroutine(_duration, _fromAlpha, _toAlpha));
	}

	private IEnumerator fadeCoroutine(float _duration, float _fromAlpha, float _toAlpha)
	{
		color.a = _fromAlpha;
		updateColor();

		// A duration of 0 skips the loop and sets the target value at once.
		var oneOverDuration = 1f / _duration;
		var t = 0f;

		// updateColor runs only before the loop, so subclasses that read combinedColor elsewhere
		// pick up the changes.
		while (t < _duration)
		{
			color.a = Mathf.Lerp(_fromAlpha, _toAlpha, t * oneOverDuration);
			yield return null;
			t += Time.deltaTime;
		}

		color.a = _toAlpha;
	}

	/// <summary>
	/// Uses Coroutine.
	/// </summary>
	public void fade(float _duration, Color _fromColor, Color _toColor)
	{
		// A new color fade stops every coroutine on this component, alpha fades included.
		StopAllCoroutines();
		StartCoroutine(fadeCoroutine(_duration, _fromColor, _toColor));
	}

	private IEnumerator fadeCoroutine(float _duration, Color _fromColor, Color _toColor)
	{
		color = _fromColor;
		updateColor();

		var oneOverDuration = 1f / _duration;
		var t = 0f;

		while (t < _duration)
		{
			color = Color.Lerp(_fromColor, _toColor, t * oneOverDuration);
			yield return null;
			t += Time.deltaTime;
		}

		color = _toColor;
	}
}
