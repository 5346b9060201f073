/*
 * Desktop graphics quality panel. A slider picks one of the quality manager's levels, and choosing
 * it loads that level's vsync, texture, antialiasing and anisotropic values into the detail
 * controls. Those controls are only clickable when the custom index is selected. Apply either
 * applies the preset index or builds a new custom QualityLevel from the controls. NGUIExtensions
 * supplies index-based access to sliders and popup lists, mapping a slider's 0..1 value to evenly
 * spaced steps, plus a helper that fades a panel and toggles its colliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuOptionsGraphicsQuality : BaseMonoBehaviour
{
	public UISlider qualitySlider;
	public UILabel qualityLabel;
	public UIToggle vsyncCheckbox;
	public UISlider textureQualitySlider;
	public UILabel textureQualityLabel;
	public UIPopupList antialiasingPopup;
	public UIToggle anisoCheckbox;
	public UIButton applyButton;
	public UIPanel customPanel;
	private BoxCollider[] customColliders;

	private QualityLevel[] qualityLevels;
	private int customQualityIndex;

	protected void Awake()
	{
		initControls();
	}

	private void initControls()
	{
		qualityLevels = Manager.quality.qualityLevels;
		customQualityIndex = Manager.quality.customQualityIndex;

		qualitySlider.numberOfSteps = qualityLevels.Length;
		textureQualitySlider.numberOfSteps = Quality.TextureQualityValues.Length;
		customColliders = customPanel.getComponentsInChildren<BoxCollider>();

		// Sets the slider from the manager's current level, then calls onSliderChange by hand
		// because delegates are only added in Start.
		qualitySlider.valueIndex(Manager.quality.currentLevel);

		onSliderChange();
	}

	protected void Start()
	{
		initDelegates();
	}

	private void initDelegates()
	{
		EventDelegate.Add(qualitySlider.onChange,		  onSliderChange);
		EventDelegate.Add(textureQualitySlider.onChange,  updateTextureQualityLabel);
		EventDelegate.Add(antialiasingPopup.onChange,	  updateAntialiasingLabel);
		EventDelegate.Add(applyButton.onClick,			  onApplySettings);
	}

	private void onSliderChange()
	{
		int selectedQualityLevel = qualitySlider.valueIndex();
		bool customSelected = selectedQualityLevel == customQualityIndex;
		customPanel.setActive(customColliders, customSelected, 0.5f);

		QualityLevel level = qualityLevels[selectedQualityLevel];
		vsyncCheckbox.value = level.vSync;
		// Presets store enum values while controls are indexed. TextureQualityValues is {2,1,0},
		// so HalfRes (1) maps to index 1 and FullRes (0) maps to index 2, the rightmost step.
		textureQualitySlider.valueIndex(Quality.TextureQualityValues.IndexOf((int)level.textureQuality));
		antialiasingPopup.valueIndex(Quality.AntialiasingValues.IndexOf((int)level.antialiasing));
		anisoCheckbox.value = level.anisotropicFiltering;

		qualityLabel.text = qualityLevels[selectedQualityLevel].name;

		updateTextureQualityLabel();
		updateAntialiasingLabel();
	}

	private void updateAntialiasingLabel()
	{
	}

	private void updateTextureQualityLabel()
	{
		// Slider index lines up with TextureQualityNames, so index 0 shows "Low", which maps to
		// value 2, QuarterRes.
		textureQualityLabel.text = Quality.TextureQualityNames[textureQualitySlider.valueIndex()];
	}

	private void onApplySettings()
	{
		int selectedQualityLevel = qualitySlider.valueIndex();

		if (selectedQualityLevel == customQualityIndex)
		{
			QualityLevel customLevel = new QualityLevel();
			customLevel.vSync = vsyncCheckbox.value;
			// Reverses the mapping used in onSliderChange, turning control indices back into enum
			// values.
			customLevel.textureQuality = (Quality.TextureQuality)Quality.TextureQualityValues[textureQualitySlider.valueIndex()];
			customLevel.antialiasing = (Quality.Antialiasing)Quality.AntialiasingValues[antialiasingPopup.valueIndex()];
			customLevel.anisotropicFiltering = anisoCheckbox.value;
			Manager.quality.applyAndSave(customLevel);
		}
		else
		{
			Manager.quality.applyAndSave(selectedQualityLevel);
		}
	}
}

public static class NGUIExtensions
{
	public static int valueIndex(this UISlider _slider)
	{
		// Rounds to the nearest step: with numberOfSteps 3, value 0.5 gives round(0.5*2) = 1.
		return Mathf.RoundToInt(_slider.value * (_slider.numberOfSteps - 1));
	}

	public static void valueIndex(this UISlider _slider, int _valueIndex)
	{
		// Inverse of the getter: index 2 of 3 steps becomes 2/2 = 1.0; this assumes at least two
		// steps.
		_slider.value = (float)_valueIndex / (_slider.numberOfSteps - 1);
	}

	public static void fillWithItems(this UIPopupList _popup, List<string> _itemsValues)
	{
		// An empty list leaves the existing items untouched; otherwise the popup gets its own copy
		// of the list.
		if (_itemsValues.Count == 0)
			return;

		_popup.items = new List<string>(_itemsValues);
	}

	public static int valueIndex(this UIPopupList _popup)
	{
		// Returns -1 when the current value is not among the items.
		return _popup.items.IndexOf(_popup.value);
	}

	public static void valueIndex(this UIPopupList _popup, int _valueIndex)
	{
		_popup.value = _popup.items[_valueIndex];
	}

	public static void setActive(this UIPanel _panel, BoxCollider[] _panelColliders, bool _active, float _inactiveAlpha = 0)
	{
		// An inactive panel is faded to _inactiveAlpha (0 by default, so hidden) and its colliders
		// are disabled, which blocks clicks without deactivating GameObjects.
		_panel.alpha = _active ? 1 : _inactiveAlpha;

		for (int i = 0; i < _panelColliders.Length; i++)
		{
			BoxCollider collider = _panelColliders[i];
			collider.enabled = _active;
		}
	}
}
