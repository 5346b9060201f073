/*
 * Screen button behaviour that registers only the close button.
 */
using UnityEngine;

public class FaceblockFullPageButtons : BaseScreenButtonBehavior {
	public ScreenButton buttonClose;

	protected void Awake() {
		initButton(buttonClose);
	}
}
