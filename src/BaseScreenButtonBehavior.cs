/*
 * TacButtonUpdater keeps a static list of button behaviours and calls TacButtonUpdate on each one
 * when its update runs. A behaviour joins that list when it is enabled and leaves it when it is
 * disabled. Each BaseScreenButtonBehavior owns the ScreenButtons that subclasses add through
 * initButton and passes enable, disable and update calls on to them. In Start it finds a
 * MenuScreen on its ancestors or itself and copies that screen's focus state onto every button.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TacButtonUpdater {

	private static readonly List<BaseScreenButtonBehavior> buttons = new List<BaseScreenButtonBehavior>();

	public static void register(BaseScreenButtonBehavior _button) {
		buttons.Add(_button);
	}

	public static void unregister(BaseScreenButtonBehavior _button) {
		buttons.Remove(_button);
	}

	public static void update() {
		for(int i = 0; i < buttons.Count; ++i) {
			BaseScreenButtonBehavior button = buttons[i];
			button.TacButtonUpdate();
		}
	}
}

public abstract class BaseScreenButtonBehavior : BaseMonoBehaviour {
	private MenuScreen screen;

	private readonly List<ScreenButton> buttons = new List<ScreenButton>();

	protected void initButton(ScreenButton _button)
	{
		// The button is initialised against this transform before it is tracked. Only buttons
		// added before OnEnable receive that call's onEnable.
		_button.init(transform);
		buttons.Add(_button);
	}

	protected void updateButtons()
	{
		for(int i = 0; i < buttons.Count; ++i) {
			ScreenButton button = buttons[i];
			button.update();
		}
	}

	protected void OnEnable()
	{
		for(int i = 0; i < buttons.Count; ++i) {
			ScreenButton button = buttons[i];
			button.onEnable();
		}
		TacButtonUpdater.register(this);
	}

	protected void OnDisable()
	{
		for(int i = 0; i < buttons.Count; ++i) {
			ScreenButton button = buttons[i];
			button.onDisable();
		}
		TacButtonUpdater.unregister(this);
	}

	protected void Start () 
	{
		screen = getComponentInAncestorsOrSelf<MenuScreen>();
		if(screen)
		{
			screen.onFocusStateChanged += onScreenFocusChanged;
			// Applies the current focus right away instead of waiting for the next
			// onFocusStateChanged.
			onScreenFocusChanged();
		}
	}

	protected void OnDestroy()
	{
		// Without a screen nothing was subscribed, so there is nothing to remove.
		if(screen)
			screen.onFocusStateChanged -= onScreenFocusChanged;
	}

	private void onScreenFocusChanged()
	{
		bool focus = screen.focused;
		for(int i = 0; i < buttons.Count; ++i) {
			ScreenButton button = buttons[i];
			button.screenFocused = focus;
		}
	}

	public virtual void TacButtonUpdate() {
		updateButtons();
	}
}
