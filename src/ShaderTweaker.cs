/*
 * Drives shader inputs. Each UpdateTimers call passes the camera position to the water material
 * and, on a random interval, gives the glitch material new perturbation values.
 * applyEnvironmentColors sets four global colors from an environment skin for every shader that
 * reads them.
 */
using UnityEngine;

public class ShaderTweaker : MonoBehaviour
{
	public Material Slime;

	public Material Water;

	public Material Glitch;

	[HideInInspector]
	[SerializeField]
	public Vector2 m_glitchUpdateRate = new Vector2(0.1f, 0.2f);

	[SerializeField]
	[HideInInspector]
	private Vector4 m_glitchPerturbation = new Vector4(1f / 1000f, 5f / 1000f, 1f / 1000f, 5f / 1000f);

	/// <summary>
	/// Starts at 0, so the first UpdateTimers call with a positive deltaTime already picks glitch
	/// values.
	/// </summary>
	private float glitchTimeUpdateRemaining;

	[BtmEditorLiveTweakData("GlitchUpdateRate", null)]
	public Vector2 GlitchUpdateRate
	{
		get
		{
			return this.m_glitchUpdateRate;
		}
		set
		{
			this.m_glitchUpdateRate = value;
		}
	}

	[BtmEditorLiveTweakData("GlitchPerturbation", null)]
	public Vector4 GlitchPerturbation
	{
		get
		{
			return this.m_glitchPerturbation;
		}
		set
		{
			this.m_glitchPerturbation = value;
		}
	}

	public void UpdateTimers()
	{
		float deltaTime = Time.deltaTime;
		this.Water.SetVector("_cameraTranslation", BtmMain.Instance.MainCamera.m_MainCamera.transform.position);
		this.glitchTimeUpdateRemaining -= deltaTime;
		if (this.glitchTimeUpdateRemaining < 0f)
		{
			// The next wait is uniform between the two rate bounds, 0.1 to 0.2 seconds by default.
			// Perturbation x to y bounds the horizontal value and z to w the vertical one, each
			// 0.001 to 0.005 by default.
			this.glitchTimeUpdateRemaining = Mathf.Lerp(this.GlitchUpdateRate.x, this.GlitchUpdateRate.y, UnityEngine.Random.value);
			this.Glitch.SetFloat("_horizontalPerturbation", UnityEngine.Random.Range(this.m_glitchPerturbation.x, this.m_glitchPerturbation.y));
			this.Glitch.SetFloat("_verticalPerturbation", UnityEngine.Random.Range(this.m_glitchPerturbation.z, this.m_glitchPerturbation.w));
			// The integer Range excludes its upper bound, so this is a whole number from 0 to 999.
			this.Glitch.SetFloat("_timeElapsed", (float)UnityEngine.Random.Range(0, 1000));
		}
	}

	public void applyEnvironmentColors(BackgroundPalette.Environment.Skin _skin)
	{
		ShaderTweaker.applyEnvironmentColors(_skin.playgroundColorMultiply, _skin.playgroundColorAdditive, _skin.backgroundColorMultiply, _skin.backgroundColorAdditive);
	}

	private static void applyEnvironmentColors(Color _playgroundColorMultiply, Color _playgroundColorAdditive, Color _backgroundColorMultiply, Color _backgroundColorAdditive)
	{
		Shader.SetGlobalColor("_GlobalPlaygroundColorMultiply", _playgroundColorMultiply);
		Shader.SetGlobalColor("_GlobalPlaygroundColorAdditive", _playgroundColorAdditive);
		Shader.SetGlobalColor("_GlobalBackgroundColorMultiply", _backgroundColorMultiply);
		Shader.SetGlobalColor("_GlobalBackgroundColorAdditive", _backgroundColorAdditive);
	}
}
