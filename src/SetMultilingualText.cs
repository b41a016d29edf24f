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
		_text = GetComponent<Text>();
		_instances.Add(this);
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
		_text.text = LanguageManager.GetTextInCurrentLanguage(Key);
	}

	/// <summary>
	/// Refreshes every live label, active or not.
	/// </summary>
	public static void UpdateTexts()
	{
		foreach (SetMultilingualText instance in _instances)
		{
			instance.SetText();
		}
	}
}
