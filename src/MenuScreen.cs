/*
 * Base for menu pages. Subclasses register their SimpleScreenButtons with initButton. Each change
 * of focusState fires onFocusStateChanged, then enables those buttons only for Focused or
 * FocusedInstant. TacButtonUpdate updates buttons only while focused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines a complete page in the main menu.
/// </summary>
public class MenuScreen : BaseScreenButtonBehavior
{
	private readonly List<SimpleScreenButton> simpleButtons = new List<SimpleScreenButton>();

	public Action onFocusStateChanged;
	private MenuScreenState _focusState;



	public MenuScreenState focusState
	{
		get
		{
			return _focusState;
		}
		set
		{
			// Setting the same state returns early, so neither the callback nor button toggling
			// happens.
			if (_focusState == value)
				return;

			_focusState = value;

			if (onFocusStateChanged != null)
				onFocusStateChanged();

			enableButtons(focused);
		}
	}
	
	public bool focused
	{
		get
		{
			switch (focusState)
			{
				case MenuScreenState.Unfocused:
				case MenuScreenState.Transition:
					return false;

				case MenuScreenState.Focused:
				case MenuScreenState.FocusedInstant:
					return true;

				default: throw new ArgumentOutOfRangeException();
			}
		}
	}

	public override void TacButtonUpdate()
	{
		if (focused)
			updateButtons();
	}



	protected void initButton(SimpleScreenButton _button)
	{
		simpleButtons.Add(_button);
	}

	private void enableButtons(bool _enabled)
	{
		foreach (var simpleScreenButton in simpleButtons)
			simpleScreenButton.enabled = _enabled;
	}
}
