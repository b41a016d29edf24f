using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the current language and gives the game's texts in it. The texts come from
/// Resources/Texts, a tab-separated table: a header line, then one line per key with the key
/// followed by one column per Language value, in the enum's order.
/// </summary>
public static class LanguageManager
{
	private const string TextsResourceName = "Texts";

	private static Language _currentLanguage = Language.English;
	private static Dictionary<string, string[]> _texts;

	public static Language CurrentLanguage
	{
		get
		{
			return _currentLanguage;
		}
	}

	/// <summary>
	/// An index outside the Language enum falls back to English.
	/// </summary>
	public static void SetLanguage(int lang)
	{
		if (!Enum.IsDefined(typeof(Language), lang))
		{
			Debug.LogWarning("Unknown language index " + lang + ", using English");
			lang = (int)Language.English;
		}
		_currentLanguage = (Language)lang;
	}

	/// <summary>
	/// A missing key logs a warning and returns the key itself; an empty translation falls back to
	/// the English text.
	/// </summary>
	public static string GetTextInCurrentLanguage(string key)
	{
		LoadTexts();
		string[] texts;
		if (key == null || !_texts.TryGetValue(key, out texts))
		{
			Debug.LogWarning("No text for key " + key);
			return key;
		}
		int index = (int)_currentLanguage;
		if (index < texts.Length && !string.IsNullOrEmpty(texts[index]))
		{
			return texts[index];
		}
		return texts[(int)Language.English];
	}

	private static void LoadTexts()
	{
		if (_texts != null)
		{
			return;
		}
		_texts = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load<TextAsset>(TextsResourceName);
		if (asset == null)
		{
			Debug.LogError("Could not load the texts resource " + TextsResourceName);
			return;
		}
		string[] lines = asset.text.Split('\n');
		// The first line is the header naming the columns.
		for (int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (string.IsNullOrEmpty(line.Trim()))
			{
				continue;
			}
			string[] columns = line.Split('\t');
			string[] texts = new string[columns.Length - 1];
			Array.Copy(columns, 1, texts, 0, texts.Length);
			if (texts.Length == 0)
			{
				continue;
			}
			_texts[columns[0].Trim()] = texts;
		}
	}
}
