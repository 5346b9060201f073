using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in each language, looked up by key. The chosen language is kept in PlayerPrefs;
/// until one is chosen the first language is used.
/// </summary>
public class Localization : BaseMonoBehaviour
{
	private const string kSaveKey = "Language";

	[Serializable]
	public class Language
	{
		public string name;
		public string[] keys = new string[0];
		public string[] values = new string[0];
	}

	private static Localization s_instance;

	public Language[] languages = new Language[0];

	private Language m_current;
	private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();

	//////////
	/// <summary>
	/// The scene's instance; one is made when the scene has none.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new GameObject("Localization").AddComponent<Localization>();
			return s_instance;
		}
	}

	//////////
	protected void Awake()
	{
		s_instance = this;
	}

	//////////
	/// <summary>
	/// Setting a name no language has keeps the current one.
	/// </summary>
	public string currentLanguageName
	{
		get
		{
			Language language = current;
			return language != null ? language.name : string.Empty;
		}
		set
		{
			Language language = find(value);
			if (language == null || language == current)
				return;

			select(language);
			PlayerPrefs.SetString(kSaveKey, language.name);
		}
	}

	//////////
	/// <summary>
	/// The text for _key in the current language; the key itself when it has none.
	/// </summary>
	public string Get(string _key)
	{
		string text;
		if (current != null && m_texts.TryGetValue(_key, out text))
			return text;
		return _key;
	}

	//////////
	private Language current
	{
		get
		{
			if (m_current == null)
			{
				Language language = find(PlayerPrefs.GetString(kSaveKey));
				if (language == null && languages.Length > 0)
					language = languages[0];
				if (language != null)
					select(language);
			}
			return m_current;
		}
	}

	//////////
	private Language find(string _name)
	{
		if (string.IsNullOrEmpty(_name))
			return null;
		return Array.Find(languages, _l => _l.name == _name);
	}

	//////////
	private void select(Language _language)
	{
		m_current = _language;
		m_texts.Clear();
		int count = Mathf.Min(_language.keys.Length, _language.values.Length);
		for (int i = 0; i < count; ++i)
			m_texts[_language.keys[i]] = _language.values[i];
	}
}
