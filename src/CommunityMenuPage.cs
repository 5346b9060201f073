/*
 * Menu page that pushes its own menu input listener while it is shown and removes it when it is
 * hidden or destroyed.
 */
using UnityEngine;

public abstract class CommunityMenuPage : BaseMonoBehaviour {
	private readonly BtmInputListener inputListener = new BtmInputListener(InputListenerType.Menu);

	public virtual void show() {
		gameObject.SetActive(true);
		Manager.input.PushListener(inputListener);
	}

	public virtual void hide() {
		gameObject.SetActive(false);
		Manager.input.RemoveListener(inputListener);
	}

	private void OnDestroy() {
		Manager.input.RemoveListener(inputListener);
	}
}
