/*
 * Debug helper that, on autoStart or its on-screen button, sets the main-menu skip flag, loads the
 * game scene, plays the chosen chapter and level, then destroys itself.
 */
using System.Collections;
using UnityEngine;

public class DebugLaunchLevelSkipMenu : BaseMonoBehaviour {

	public LoadableScene	gameScene;
	public int	chapterIndex = 1;
	public int	levelIndex = 0;
	public bool autoStart = false;

	private void Start() {
		if(autoStart) StartCoroutine(launch());
	}

	void OnGUI() {
		if(GUILayout.Button("launch")) {
			StartCoroutine(launch());
		}
	}

	IEnumerator launch() {
		BtmMain.debugSkipMainMenu = true;

		yield return gameScene.load();
		yield return null;

		BtmMain.Instance.PlayLevel(chapterIndex, levelIndex);

		Destroy(gameObject);
	}

}
