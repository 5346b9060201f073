/*
 * Opens Url when its button is clicked; the button is enabled only while the screen has focus.
 */
using UnityEngine;

public class ButtonOpenUrl:BaseMonoBehaviour {
	public MenuScreen screen = null;

	public SimpleScreenButton	button = null;

	public string Url = "www.game-studio.example";

	protected void Update(){
		button.enabled = screen.focused;

		if(!screen.focused) return;
	
		if(button.isClicked){
			Application.OpenURL(Url);
		}
	}
}
