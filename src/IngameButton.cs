using UnityEngine;

/// <summary>
/// Base of the buttons laid over a level (in-game and editor buttons). Its manager shows or hides
/// it through visible and sets the alpha it fades to; a click on the visible button runs
/// onButtonClicked, at most once per the manager's cooldown.
/// </summary>
public abstract class IngameButton : BaseMonoBehaviour
{
	public SimpleScreenButton button;
	/// <summary>
	/// Faded toward the manager's target alpha while visible, and out while hidden.
	/// </summary>
	public MasterColor masterColor;
	/// <summary>
	/// Shown by hintVisible, e.g. to point at undo when the player is stuck.
	/// </summary>
	public GameObject hint;
	public float fadeSpeed = 4f;

	[System.NonSerialized] public BaseButtonManager manager;

	private bool m_visible;
	private float m_cooldownLeft;

	//////////
	public bool visible
	{
		get { return m_visible; }
		set
		{
			m_visible = value;
			button.button.enabled = value;
		}
	}

	//////////
	public void hintVisible(bool _visible)
	{
		if (hint)
			hint.SetActive(_visible);
	}

	//////////
	/// <summary>
	/// Starts hidden and faded out, until the manager shows it.
	/// </summary>
	protected virtual void Awake()
	{
		visible = false;
		hintVisible(false);
		if (masterColor)
			masterColor.color.a = 0;
	}

	//////////
	protected virtual void Update()
	{
		if (masterColor)
		{
			float targetAlpha = m_visible ? (manager ? manager.targetAlpha : 1) : 0;
			float alpha = masterColor.color.a;
			float step = fadeSpeed * Time.deltaTime;
			masterColor.color.a = alpha < targetAlpha ? Mathf.Min(alpha + step, targetAlpha) : Mathf.Max(alpha - step, targetAlpha);
		}

		if (m_cooldownLeft > 0)
			m_cooldownLeft -= Time.deltaTime;

		if (m_visible && m_cooldownLeft <= 0 && button.isClicked)
		{
			m_cooldownLeft = manager ? manager.cooldown : 0;
			onButtonClicked();
		}
	}

	//////////
	protected abstract void onButtonClicked();
}
