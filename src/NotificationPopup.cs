/*
 * Base for timed notification popups. A subclass fills in its content and calls showPopup, which
 * marks the popup visible, starts a countdown from popupDuration, and plays the show animation and
 * feedback. Update hides the popup when time runs out. A click on the full-page button plays the
 * click feedback, hides the popup and calls onClicked. The visible setter keeps
 * MenuManager.popupCount in step and toggles the button behaviour; finishing a level or destroying
 * the popup hides it.
 */
using UnityEngine;

public abstract class NotificationPopup : BaseMonoBehaviour {
	public AnimationGroup popupAnim;
	public FaceblockPopupButtons popupButtons;

	public FeedbackOneshot FeedbackShow;
	public FeedbackOneshot FeedbackClick;

	public float popupDuration = 10;

	bool _visible;

	float timer;

	//-----------------------------------------------------
	protected abstract void onClicked();

	//-----------------------------------------------------
	protected virtual void Awake() 
	{
		popupAnim.play(true, true);

		BtmMain.onLevelFinished += onLevelFinished;
	}

	protected virtual void OnDestroy() 
	{
		visible = false;

		BtmMain.onLevelFinished -= onLevelFinished;
	}

	void onLevelFinished(LevelInfo _levelInfo, BtmAlimentaryStack _inventory, BtmLevel _level) {
		hide();
	}

	//-----------------------------------------------------
	public bool visible {
		get { return _visible; }
		private set { 
			// Repeated sets are ignored, so popupCount changes once per actual show or hide.
			if(_visible == value) return;

			_visible = value;

			popupButtons.enabled = value;

			if(value) MenuManager.popupCount++;
			else MenuManager.popupCount--;
		}
	}

	//-----------------------------------------------------
	public void hide() {
		if(visible) hidePopup();
	}

	protected void Update() {
		if(visible) updatePopup();
	}

	void updatePopup() {
		timer -= Time.deltaTime;
		if(timer < 0f) hidePopup();

		// Hovering the button flags input as paused for this frame.
		if(popupButtons.buttonShowFullPage.isMouseOver) {
			Manager.input.pausedThisFrame = true;
		}

		if(popupButtons.buttonShowFullPage.isClicked) {	
			Manager.feedback.play(FeedbackClick);
			hidePopup();
			// onClicked runs after hiding, so popupCount has already dropped when the subclass
			// opens its menu.
			onClicked();
		}
	}

	//-----------------------------------------------------
	protected void showPopup() {
		visible = true;
		timer = popupDuration;

		popupAnim.play(false, false);
		Manager.feedback.play(FeedbackShow);
	}

	protected void hidePopup() {
		visible = false;

		popupAnim.play(true, false);
	}
}
