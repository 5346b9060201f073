/*
 * Screen button behaviour that registers the popup's show-full-page button.
 */
using UnityEngine;

public class FaceblockPopupButtons : BaseScreenButtonBehavior {
	public AnimatedScreenButton buttonShowFullPage;
	public AnimatedScreenButton buttonClosePopup;

	protected void Awake() {
		initButton(buttonShowFullPage);
	}
}
