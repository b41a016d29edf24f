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

	public static void SetLanguage(int lang)
	{
		_currentLanguage = (Language)lang;
	}

	/// <summary>
	/// A missing key logs a warning and returns the key itself.
	/// </summary>
	public static string GetTextInCurrentLanguage(string key)
	{
		LoadTexts();
		string[] texts;
		if (!_texts.TryGetValue(key, out texts))
		{
			Debug.LogWarning("No text for key " + key);
			return key;
		}
		return texts[(int)_currentLanguage];
	}

	private static void LoadTexts()
	{
		if (_texts != null)
		{
			return;
		}
		_texts = new Dictionary<string, string[]>();
		string[] lines = Resources.Load<TextAsset>(TextsResourceName).text.Split('\n');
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
			_texts[columns[0]] = texts;
		}
	}
}
