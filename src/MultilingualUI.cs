using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the UI pieces whose texts depend on the language. Every instance that has woken up
/// stays registered until it is destroyed, even while inactive, so UpdateTexts reaches it.
/// </summary>
public abstract class MultilingualUI : MonoBehaviour
{
	private static readonly List<MultilingualUI> _instances = new List<MultilingualUI>();

	/// <summary>
	/// Shows this object's texts in the current language.
	/// </summary>
	public abstract void SetText();

	protected virtual void Awake()
	{
		_instances.Add(this);
	}

	protected virtual void OnDestroy()
	{
		_instances.Remove(this);
	}

	/// <summary>
	/// Calls SetText on every live instance.
	/// </summary>
	public static void UpdateTexts()
	{
		foreach (MultilingualUI instance in _instances)
		{
			instance.SetText();
		}
	}
}
