/*
 * Saves a JPEG screenshot beside the current level's community file. The capture waits for the end
 * of the frame with the HUD, editor, in-game menu and cursor cameras off, and restores them
 * afterwards. An optional white flash comes first. Images taller than maxTextureHeight are scaled
 * down before encoding.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using Random=UnityEngine.Random;

public class ScreenshotManager : BaseMonoBehaviour
{
	const float kFadeInDuration = 0.05f;
	const float kFadeOutDuration = 0.35f;

	protected void Awake() {
		Manager.screenshot = this;
	}

	//////////
	bool bRestoreHudCamera;
	bool bRestoreEditorCamera;
	bool bRestoreEditorInGameMenuCamera;
	bool bRestoreCursorCamera;
	[Range(0.01f,1)] public float jpegQuality = 0.75f;
	public int maxTextureHeight = 480;

	public void TakeLevelScreenshot(bool _bInstant = true, bool _bOnlyIfNotExisting = false) {
		if(BtmMain.Instance.Level == null)
			return;
		// With _bOnlyIfNotExisting, an existing image for this level is kept.
		if(_bOnlyIfNotExisting) {
			var filepath = getScreenshotPath();
			if(File.Exists(filepath)) {
				return;
			}
		}
		if(_bInstant) {
			StartCoroutine(takeScreenshotEndOfFrame());
		} else {
			StartCoroutine(flashScreenAndTakeScreenshot());
		}
	}

	private static string getScreenshotPath() {
		FileInfo levelFile = BtmMain.Instance.Level.file.community;
		// The image takes the level file's path with a jpg extension, so a level without a
		// community file cannot be captured.
		return Path.ChangeExtension(levelFile.FullName, "jpg");
	}

	IEnumerator flashScreenAndTakeScreenshot() {
		BtmMain.Instance.MainCamera.FadeIn(kFadeInDuration, null, Color.white);
		yield return new WaitForSeconds(kFadeInDuration);
		// The capture starts only after the fade to white has run its full duration.
		StartCoroutine(takeScreenshotEndOfFrame());
		BtmMain.Instance.MainCamera.FadeOut(kFadeOutDuration, null, Color.white);
	}

	//////////
	void hideStuff() {
		bRestoreHudCamera = BtmMain.Instance.MainCamera.m_HudCamera.enabled;
		bRestoreEditorCamera = BtmMain.Instance.MainCamera.m_EditorCamera.enabled;
		bRestoreEditorInGameMenuCamera = BtmMain.Instance.MainCamera.m_EditorInGameMenuCamera.enabled;
		bRestoreCursorCamera = BtmMain.Instance.MainCamera.m_CursorCamera.enabled;

		BtmMain.Instance.MainCamera.m_HudCamera.enabled = false;
		BtmMain.Instance.MainCamera.m_EditorCamera.enabled = false;
		BtmMain.Instance.MainCamera.m_EditorInGameMenuCamera.enabled = false;
		BtmMain.Instance.MainCamera.m_CursorCamera.enabled = false;
	}

	void restoreStuff() {
		BtmMain.Instance.MainCamera.m_HudCamera.enabled = bRestoreHudCamera;
		BtmMain.Instance.MainCamera.m_EditorCamera.enabled = bRestoreEditorCamera;
		BtmMain.Instance.MainCamera.m_EditorInGameMenuCamera.enabled = bRestoreEditorInGameMenuCamera;
		BtmMain.Instance.MainCamera.m_CursorCamera.enabled = bRestoreCursorCamera;
	}

	private IEnumerator takeScreenshotEndOfFrame() {
		hideStuff();
		yield return new WaitForEndOfFrame();
		// The finally block turns the cameras back on even if reading, encoding or writing fails.
		try {
			takeScreenshot();
		} finally {
			restoreStuff();
		}
	}

	void takeScreenshot() {
		var width = Screen.width;
		var height = Screen.height;

		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		Texture2D scaledTex;
		// Example: a 1080-pixel-high screen is scaled to 480 pixels high, with the width taken
		// from the texture's ratio.
		if(height > maxTextureHeight) {
			var scaledWidth = (int)(maxTextureHeight * tex.ratio());
			scaledTex = scaleTexture(tex, scaledWidth, maxTextureHeight);
			Destroy(tex);
		} else {
			scaledTex = tex;
		}

		var encoder = new Jpeg.JpegEncoder(scaledTex, jpegQuality);
		encoder.encode();
		System.IO.File.WriteAllBytes(getScreenshotPath(), encoder.GetBytes());
		Destroy(scaledTex);
	}

	public static Texture2D scaleTexture(Texture2D source, int targetWidth, int targetHeight) {
		var texture = new Texture2D(targetWidth, targetHeight, source.format, source.mipmapCount > 0);
		Color[] pixels = texture.GetPixels();
		float x_P_w = 1.0f / targetWidth;
		float y_P_h = 1.0f / targetHeight;
		for (int i = pixels.Length - 1; i >= 0; i--){
			// Index i maps to column i % targetWidth and row floor(i / targetWidth). Example: with
			// a width of 4, i = 6 gives column 2 and row 1, sampled at u = 0.5 and v =
			// 1/targetHeight.
			pixels[i] = source.GetPixelBilinear(x_P_w * (i % targetWidth), y_P_h * Mathf.Floor(i * x_P_w));
		}
		
		texture.SetPixels(pixels);
		texture.Apply();
		return texture;
	}
}
