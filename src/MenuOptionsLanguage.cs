/*
 * Language picker that fills a popup with the localisation's language names and, every frame,
 * writes the popup's value back as the current language.
 */
using UnityEngine;

public class MenuOptionsLanguage : BaseMonoBehaviour
{
	public UIPopupList languagePopup;

	protected void Awake()
	{
        Localization.Language[] languages = Localization.instance.languages;
		languagePopup.items = languages.ToList().ConvertAll(l => l.name);
		languagePopup.value = Localization.instance.currentLanguageName;
	}

	protected void Update()
	{
		Localization.instance.currentLanguageName = languagePopup.value;
	}
}
