/*
 * Keeps a set of toggles and their pages in sync, so that only the checked toggle's page is
 * active; the toggles are polled every frame. It can also reveal or hide two optional toggles, a
 * graphics one and a cheat one, when touches are held long enough while option 0 is selected.
 * Their visibility is stored in static fields, so it is shared by every group and re-applied in
 * each Awake.
 */
using System;

using UnityEngine;

public class RadioButtonGroup : BaseMonoBehaviour
{
	/// <summary>
	/// Seconds a touch combination must be held without a break: more than 7 for cheat and more
	/// than 5 for graphics.
	/// </summary>
	private const float cheatCombinationMaxTime = 7f;
	private const float graphicsCombinationMaxTime = 5f;

	private static bool cheatVisible;
	private static bool graphicsVisible;

	/// <summary>
	/// Index whose page was last switched on, or -1 when no toggle is checked.
	/// </summary>
	private int lastSelected = -1;
	public RadioButton[] radioButtons;
	public int startOption;
	public int cheatOption = -1;
	public int graphicsOption = -1;

	private float cheatCombinationTime;
	private float graphicsCombinationTime;

	protected void Awake()
	{
		for (int index = 0; index < this.radioButtons.Length; index++)
		{
			RadioButton button = this.radioButtons[index];
			// Only startOption begins checked with its page active; every other button starts
			// unchecked with its page hidden.
			button.init(index == this.startOption);
		}

		this.lastSelected = this.startOption;

		// A group without the option (index -1) has nothing to show.
		if (graphicsVisible && this.graphicsOption >= 0)
			this.radioButtons[this.graphicsOption].toggle.gameObject.SetActive(true);

		if (cheatVisible && this.cheatOption >= 0)
			this.radioButtons[this.cheatOption].toggle.gameObject.SetActive(true);
	}

	protected void Update()
	{
		// Each frame, the first checked toggle decides the active page, giving -1 when none is
		// checked.
		updateSelection(this.radioButtons.FindIndex(_r => _r.toggle.value));

		this.updateCheat();
		this.updateGraphics();
	}

	/// <summary>
	/// Does nothing when the selection is unchanged. Otherwise it turns off every other page before
	/// turning the selected one on.
	/// </summary>
	private void updateSelection(int _selected)
	{
		if (_selected == this.lastSelected)
			return;

		for (int a = 0; a < this.radioButtons.Length; a++)
			if (a != _selected)
				this.radioButtons[a].setActive(false);

		// -1, no toggle checked, leaves every page off.
		if (_selected >= 0)
			this.radioButtons[_selected].setActive(true);
		this.lastSelected = _selected;
	}

	private void updateGraphics()
	{
		if (this.graphicsOption < 0 || this.graphicsOption >= this.radioButtons.Length)
			return;

		// Holding only counts while option 0 is selected; any other selection resets the timer.
		if (this.lastSelected != 0)
		{
			this.graphicsCombinationTime = 0;
			return;
		}

		// Lifting a finger or changing the touch count resets the timer, so the hold must be
		// continuous.
		if (!this.graphicsInputDown())
		{
			this.graphicsCombinationTime = 0;
			return;
		}

		this.graphicsCombinationTime += Time.deltaTime;

		// The limit must be exceeded, not just reached: at about 60 frames per second, roughly 300
		// frames of a single touch flip the flag.
		if (this.graphicsCombinationTime > graphicsCombinationMaxTime)
		{
			this.graphicsCombinationTime = 0;

			RadioButton graphics = this.radioButtons[this.graphicsOption];

			graphicsVisible = !graphicsVisible;

			if (graphicsVisible)
			{
				graphics.toggle.gameObject.SetActive(true);
				this.updateSelection(this.graphicsOption);
			}
			else
			{
				// Switching back to startOption first turns off the graphics page, and only then
				// is its toggle hidden.
				this.updateSelection(this.startOption);
				graphics.toggle.gameObject.SetActive(false);
			}
		}
	}

	private bool graphicsInputDown()
	{
		// Graphics needs exactly one touch while cheat needs more than two, so the two timers
		// never run at the same time.
		return Input.touchCount == 1;
	}

	private void updateCheat()
	{
		if (this.cheatOption < 0 || this.cheatOption >= this.radioButtons.Length)
			return;

		if (this.lastSelected != 0)
		{
			this.cheatCombinationTime = 0;
			return;
		}

		if (!this.cheatInputDown())
		{
			this.cheatCombinationTime = 0;
			return;
		}

		this.cheatCombinationTime += Time.deltaTime;

		if (this.cheatCombinationTime > cheatCombinationMaxTime)
		{
			this.cheatCombinationTime = 0;

			RadioButton cheat = this.radioButtons[this.cheatOption];

			cheatVisible = !cheatVisible;

			if (cheatVisible)
			{
				cheat.toggle.gameObject.SetActive(true);
				this.updateSelection(this.cheatOption);
			}
			else
			{
				// Switching back to startOption first turns off the cheat page, and only then is
				// its toggle hidden.
				this.updateSelection(this.startOption);
				cheat.toggle.gameObject.SetActive(false);
			}
		}
	}

	private bool cheatInputDown()
	{
		return Input.touchCount > 2;
	}

	[Serializable]
	public class RadioButton
	{
		public UIToggle toggle;
		public GameObject page;

		public void init(bool _visible)
		{
			this.toggle.value = _visible;
			this.setActive(_visible);
		}

		public void setActive(bool _visible)
		{
			// Buttons without a page only have their toggle set; selecting them switches no page
			// on.
			if (!this.page)
				return;

			NGUITools.SetActive(this.page.gameObject, _visible);
		}
	}
}
