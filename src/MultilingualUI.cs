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
		if (!_instances.Contains(this))
		{
			_instances.Add(this);
		}
	}

	protected virtual void OnDestroy()
	{
		_instances.Remove(this);
	}

	/// <summary>
	/// Calls SetText on every live instance; destroyed ones are dropped from the list.
	/// </summary>
	public static void UpdateTexts()
	{
		List<MultilingualUI> instances = new List<MultilingualUI>(_instances);
		foreach (MultilingualUI instance in instances)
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
