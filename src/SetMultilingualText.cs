using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a static label and shows the text under Key in the current language.
/// </summary>
public class SetMultilingualText : MonoBehaviour
{
	private static readonly List<SetMultilingualText> _instances = new List<SetMultilingualText>();

	public string Key;

	private Text _text;

	private void Awake()
	{
		if (!_instances.Contains(this))
		{
			_instances.Add(this);
		}
		SetText();
	}

	private void OnEnable()
	{
		SetText();
	}

	private void OnDestroy()
	{
		_instances.Remove(this);
	}

	public void SetText()
	{
		if (_text == null)
		{
			_text = GetComponent<Text>();
		}
		if (_text == null || string.IsNullOrEmpty(Key))
		{
			return;
		}
		_text.text = LanguageManager.GetTextInCurrentLanguage(Key);
	}

	/// <summary>
	/// Refreshes every live label, active or not; destroyed ones are dropped from the list.
	/// </summary>
	public static void UpdateTexts()
	{
		List<SetMultilingualText> instances = new List<SetMultilingualText>(_instances);
		foreach (SetMultilingualText instance in instances)
		{
			if (instance == null)
			{
				_instances.Remove(instance);
				continue;
			}
			instance.SetText();
		}
	}
}
