/*
 * Mobile graphics panel that edits only the custom quality level, through two groups of toggles:
 * display-detail masks and a texture-detail tier. Start pushes the stored values into the toggles.
 * Each Update polls the toggles, and when a toggle that is on disagrees with the stored value, it
 * adopts that toggle's value, re-initialises the group and saves. Texture changes are applied and
 * saved through the quality manager. Display-mask changes are only saved, then pushed to the
 * current level if there is one.
 */
using System;
using UnityEngine;

public class MenuOptionsGraphicsQualityMobile : BaseMonoBehaviour
{
	public RadioDisplayDetails[] radioDisplayDetails;
	public RadioTextureDetails[] radioTextureDetails;

	private QualityLevel qualityLevel;

	protected void Start()
	{
		initState();
	}

	private void initState()
	{
		qualityLevel = Manager.quality.qualityLevels[Manager.quality.customQualityIndex];

		changeDisplayDetails(qualityLevel.displayDetailsFlags);
		changeTextureDetails(qualityLevel.textureDetails);
	}

	private void changeTextureDetails(Quality.TextureDetails _textureDetails)
	{
		for (int i = 0; i < radioTextureDetails.Length; i++)
		{
			radioTextureDetails[i].init(_textureDetails);
		}

		// At startup the values already match, so init only sets the toggles and nothing is saved.
		if (qualityLevel.textureDetails != _textureDetails)
		{
			qualityLevel.textureDetails = _textureDetails;
			Manager.quality.applyAndSave(qualityLevel);
		}
	}

	private void changeDisplayDetails(Quality.DisplayDetailsMask _detailMask)
	{
		for (int i = 0; i < radioDisplayDetails.Length; i++)
		{
			radioDisplayDetails[i].init(_detailMask);
		}

		if (qualityLevel.displayDetailsFlags != _detailMask)
		{
			qualityLevel.displayDetailsFlags = _detailMask;
            // The manager's apply does not use the display mask, so it is saved without applying,
            // and the loaded level is asked to update itself instead.
            Manager.quality.saveOnly(qualityLevel);

			BtmLevel level = BtmMain.Instance.Level;
			if (level != null)
				level.tryApplyDisplayQuality();
		}
	}

	protected void Update()
	{
		updateDisplayDetails();
		updateTextureDetails();
	}

	private void updateDisplayDetails()
	{
		for (int i = 0; i < radioDisplayDetails.Length; i++)
		{
			if (radioDisplayDetails[i].needSynchronization(qualityLevel.displayDetailsFlags))
			{
				changeDisplayDetails(radioDisplayDetails[i].displayDetails);
				// Only the first out-of-sync toggle is taken per frame; changeDisplayDetails then
				// resets every toggle in the group to match.
				return;
			}
		}
	}

	private void updateTextureDetails()
	{
		for (int i = 0; i < radioTextureDetails.Length; i++)
		{
			if (radioTextureDetails[i].needSynchronization(qualityLevel.textureDetails))
			{
				changeTextureDetails(radioTextureDetails[i].textureDetails);
				return;
			}
		}		
	}

	[Serializable]
	public class RadioDisplayDetails
	{
		public UIToggle toggle;

		[EnumMask]
		public Quality.DisplayDetailsMask displayDetails;

		public void init(Quality.DisplayDetailsMask _displayDetails)
		{
			bool on = Quality.allDisplayDetailFlags.hasFlags(_displayDetails, displayDetails);

			toggle.value = on;
		}

		public bool needSynchronization(Quality.DisplayDetailsMask _displayDetails)
		{
			// Only a toggle that is on and whose mask is not contained in the stored one asks for
			// synchronisation, so turning a toggle off never triggers a change.
			return toggle.value && !Quality.allDisplayDetailFlags.hasFlags(_displayDetails, displayDetails);
		}
	}

	[Serializable]
	public class RadioTextureDetails
	{
		public UIToggle toggle;
		public Quality.TextureDetails textureDetails;

		public void init(Quality.TextureDetails _textureDetails)
		{
			toggle.value = textureDetails == _textureDetails;
		}

		public bool needSynchronization(Quality.TextureDetails _textureDetails)
		{
			// Same rule as the display group: only an on toggle holding a different tier triggers
			// a change.
			return toggle.value && (textureDetails != _textureDetails);
		}
	}
}
