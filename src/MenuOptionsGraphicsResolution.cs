/*
 * Resolution panel built from Screen.resolutions. Each resolution is classified by aspect ratio,
 * and the ratio popup lists "All" plus only the ratios present. Choosing a ratio refills the
 * resolution popup with matching entries shown as "W x H". The selected entry and the fullscreen
 * checkbox go to Screen.SetResolution on each change when autoApplyOnSelection is set, or from the
 * optional apply button. The resolution list and its names are rebuilt together, so a popup index
 * maps straight to a ScreenResolution.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuOptionsGraphicsResolution : BaseMonoBehaviour
{
	public UIPopupList ratioPopup;
	public UIPopupList resolutionPopup;
	public UIToggle fullscreen;
	public UIButton applyButton;

	public bool autoApplyOnSelection;

	private List<ScreenResolution> allResolutions;
	private List<ScreenResolution> resolutions;
	private List<string> resolutionNames;

	/// <summary>
	/// Names are indexed by ScreenRatio value, so their order must match the enum.
	/// </summary>
	private readonly string[] screenRatioNames = new[]
		{
			"All",
			"4:3",
			"5:4",
			"16:9",
			"16:10",
			"Other",
		};

	private enum ScreenRatio
	{
		All,
		Classic_43,
		Classic_54,
		Wide_169,
		Wide_1610,
		Other,
	}

	private class ScreenResolution
	{
		public readonly int width;
		public readonly int height;
		public readonly ScreenRatio ratio;

		private const float ratio43 = 4f / 3f;
		private const float ratio54 = 5f / 4f;
		private const float ratio169 = 16f / 9f;
		private const float ratio1610 = 16f / 10f;
		/// <summary>
		/// Tolerance on width/height: 1366x768 gives 1.7786, within 0.01 of 16/9 = 1.7778, so it
		/// counts as 16:9.
		/// </summary>
		private const float ratioEpsilon = 0.01f;

		public ScreenResolution(Resolution _resolution)
			:this(_resolution.width, _resolution.height)
		{

		}

		public ScreenResolution(int _width, int _height)
		{
			width	 = _width;
			height	 = _height;
			ratio	 = getScreenRatio(_width, _height);
		}

		public static ScreenRatio getScreenRatio(int _width, int _height)
		{
			float ratio = (float)_width / _height;

			// Targets are checked in order; they lie far apart (1.25, 1.333, 1.6, 1.778), so with
			// this tolerance a ratio matches at most one.
			if (ratio.approx(ratio43, ratioEpsilon))    return ScreenRatio.Classic_43;
			if (ratio.approx(ratio54, ratioEpsilon))   return ScreenRatio.Classic_54;
			if (ratio.approx(ratio169, ratioEpsilon)) return ScreenRatio.Wide_169;
			if (ratio.approx(ratio1610, ratioEpsilon)) return ScreenRatio.Wide_1610;

			return ScreenRatio.Other;
		}
	}

	protected void Awake()
	{
		initControls();
	}

	private void initControls()
	{
		allResolutions			 = Screen.resolutions.ConvertAll(r => new ScreenResolution(r)).ToList();

		List<ScreenRatio> comboItems = new List<ScreenRatio>();
		comboItems.Add(ScreenRatio.All);

		if (allResolutions.Exists(r => r.ratio == ScreenRatio.Classic_43)) comboItems.Add(ScreenRatio.Classic_43);
		if (allResolutions.Exists(r => r.ratio == ScreenRatio.Classic_54)) comboItems.Add(ScreenRatio.Classic_54);
		if (allResolutions.Exists(r => r.ratio == ScreenRatio.Wide_169)) comboItems.Add(ScreenRatio.Wide_169);
		if (allResolutions.Exists(r => r.ratio == ScreenRatio.Wide_1610)) comboItems.Add(ScreenRatio.Wide_1610);
		if (allResolutions.Exists(r => r.ratio == ScreenRatio.Other)) comboItems.Add(ScreenRatio.Other);

		// Prefers the ratio of the current window size. If that ratio has no listed resolution, it
		// tries the display's current resolution, then falls back to All.
		ScreenRatio currentRatio = ScreenResolution.getScreenRatio(Screen.width, Screen.height);
		if (!comboItems.Contains(currentRatio))
		{
			currentRatio = ScreenResolution.getScreenRatio(Screen.currentResolution.width, 
			                                            Screen.currentResolution.height);
			if (!comboItems.Contains(currentRatio))
			{
				currentRatio = ScreenRatio.All;
			}
		}

		ratioPopup.items	   = comboItems.ConvertAll(r => screenRatioNames[(int)r]);
		ratioPopup.value	   = screenRatioNames[(int)currentRatio];

		populateResolutionPopup(currentRatio);

		fullscreen.value	   = Screen.fullScreen;
	}

	protected void Start()
	{
		initDelegates();
	}

	private void initDelegates()
	{
		EventDelegate.Add(ratioPopup.onChange,			  onRatioSelected);

		if (autoApplyOnSelection)
		{
			EventDelegate.Add(resolutionPopup.onChange,     onResolutionSelected);
			EventDelegate.Add(fullscreen.onChange,          onFullscreenChanged);
		}

		if (applyButton) EventDelegate.Add(applyButton.onClick, onApplyResolution);
	}

	private void onRatioSelected()
	{
		// The popup holds names, so the name's index in screenRatioNames is cast back to the enum;
		// this relies on both sharing the same order.
		int selectedRatio = screenRatioNames.IndexOf(ratioPopup.value);
		populateResolutionPopup((ScreenRatio)selectedRatio);
	}

	private void onFullscreenChanged()
	{
		applyResolution();
	}

	private void onResolutionSelected()
	{
		applyResolution();
	}

	private void onApplyResolution()
	{
		applyResolution();
	}

	private void populateResolutionPopup(ScreenRatio _ratio)
	{
		// The filtered list is never empty here, because only ratios found in allResolutions are
		// listed.
		resolutions = _ratio == ScreenRatio.All ? allResolutions : allResolutions.FindAll(r => r.ratio == _ratio);
		// Preselects the entry equal to the present window size, or the first entry if none
		// matches.
		int currentIndex = resolutions.FindIndex(r => r.width == Screen.width && r.height == Screen.height);
		resolutionNames = resolutions.ConvertAll(r => "{0} x {1}".format(r.width, r.height));

		resolutionPopup.items = resolutionNames;
		resolutionPopup.value = currentIndex != -1 ? resolutionNames[currentIndex] : resolutionNames[0];
	}

	private void applyResolution()
	{
		// Nothing is applied if the popup's value is not among the current names.
		int selectedResolution = resolutionNames.IndexOf(resolutionPopup.value);
		if (selectedResolution == -1)
			return;

		ScreenResolution applyResolution = resolutions[selectedResolution];
		// The fullscreen flag is read from the checkbox at apply time, so a pending checkbox
		// change is applied together with the resolution.
		Screen.SetResolution(applyResolution.width, applyResolution.height, fullscreen.value);
	}
}
