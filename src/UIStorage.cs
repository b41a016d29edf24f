/*
 * A storage panel that shows the player's owned items, taken from GameManager.GetPlayerItems, one
 * department at a time. Like the shop, it slides in on enable, rebuilds its localized dropdown,
 * and keeps only entries whose item spec lists the selected department among its affected types.
 * Changing department destroys and rebuilds the rows; disabling the panel destroys them. Each
 * ItemBought id is resolved to an ItemSpec through GameManager, both for filtering and for
 * display.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStorage : MonoBehaviour
{
	public UIStorageItem ItemPrefab;
	public RectTransform ItemParent;
	public ScrollRect Scroll;
	public Dropdown DepartmentSelection;
	public Text SelectedItemText;

	/// <summary>
	/// The resting position is captured on the first enable and reused on every later slide.
	/// </summary>
	private Vector3? _middlePosition;
	private Vector3 _startPosition;
	private Vector3 _finalPosition;

	private List<UIStorageItem> _createdStorageItems = new List<UIStorageItem>();

	private void Start()
	{
		SetDropdownItems();
	}

	void OnEnable()
	{
		if (_middlePosition == null)
		{
			_middlePosition = transform.position;
			_startPosition = _middlePosition.Value;
			_finalPosition = _middlePosition.Value;
		}
		// The start point is half the panel's height below the screen's bottom edge, keeping x and
		// z.
		_startPosition = new Vector3(_startPosition.x, -(GetComponent<RectTransform>().sizeDelta.y/2), _startPosition.z);

		_finalPosition = new Vector3(_finalPosition.x, Screen.width + GetComponent<RectTransform>().sizeDelta.y, _finalPosition.z);

		TweenToPosition();
		SetDropdownItems();
		// The label key is the department name plus "Department", matching the dropdown option
		// keys.
		SelectedItemText.text = LanguageManager.GetTextInCurrentLanguage(GetDepartmentFromInt(DepartmentSelection.value) + "Department");
		// Dropdown index maps to CarMaintenance as in UIShop, skipping GasPump after the third entry:
		// indices 0-2 cast directly, index 3 becomes value 4, and index 6 becomes value 7.
		DisplayItems(GameManager.Instance.GetPlayerItems(), (DepartmentSelection.value < 3 ? (CarMaintenance) DepartmentSelection.value : (CarMaintenance) (DepartmentSelection.value + 1)));
	}

	public void OnDisable()
	{
		ClearAllItems();
	}

	/// <summary>
	/// Options are cleared before being re-added so calls from Start and every OnEnable do not pile
	/// up. Their order must stay aligned with GetDepartmentFromInt and the index shift.
	/// </summary>
	void SetDropdownItems()
	{
		DepartmentSelection.options.Clear();
		DepartmentSelection.options.Add(new Dropdown.OptionData {text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Tire.ToString() + "Department")});
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Oil.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.CarWash.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Paint.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Battery.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.BrakeFluid.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.CoolingFluid.ToString() + "Department") });
	}

	/// <summary>
	/// Covers indices 0 to 6; any other index logs an error and yields an empty string.
	/// </summary>
	string GetDepartmentFromInt(int index)
	{
		switch (index)
		{
			case 0:
				return CarMaintenance.Tire.ToString();
			case 1:
				return CarMaintenance.Oil.ToString();
			case 2:
				return CarMaintenance.CarWash.ToString();
			case 3:
				return CarMaintenance.Paint.ToString();
			case 4:
				return CarMaintenance.Battery.ToString();
			case 5:
				return CarMaintenance.BrakeFluid.ToString();
			case 6:
				return CarMaintenance.CoolingFluid.ToString();
			default:
				Debug.LogError("Wrong index for storage" + index);
				return string.Empty;
		}
	}

	void TweenToPosition()
	{
		transform.position = _startPosition;
		iTween.MoveTo(gameObject, _middlePosition.Value, 1);
	}

	/// <summary>
	/// Appends without clearing, so OnSelectedDepartmentChange clears first. Each entry's spec is
	/// looked up by id, and only entries whose spec lists the department get a row; the scroll then
	/// returns to the top.
	/// </summary>
	public void DisplayItems(List<ItemBought> itemsToShow, CarMaintenance itemTypeSelected)
	{
		Debug.LogWarning(itemsToShow.Count);
		for (int i = 0; i < itemsToShow.Count; i++)
		{
			if (
				!GameManager.Instance.GetItemSpecFromId(itemsToShow[i].ItemSpecId)
					.AffectedTypes.Contains(itemTypeSelected))
			{
				Debug.Log("Not interested in this");
				continue;
			}
			Debug.Log("Interested");	
			UIStorageItem newItem = Instantiate(ItemPrefab);
			newItem.gameObject.SetActive(true);
			newItem.transform.SetParent(ItemParent, false);
			newItem.SetInfo(itemsToShow[i], this);
			_createdStorageItems.Add(newItem);
		}
		ResetScroll();
	}

	public void OnSelectedDepartmentChange()
	{
		ClearAllItems();
		DisplayItems(GameManager.Instance.GetPlayerItems(), (DepartmentSelection.value < 3 ? (CarMaintenance) DepartmentSelection.value : (CarMaintenance) (DepartmentSelection.value + 1)));
	}

	/// <summary>
	/// Works back to front so RemoveAt does not shift the remaining indices.
	/// </summary>
	void ClearAllItems()
	{
		for (int i = _createdStorageItems.Count - 1; i >= 0; i--)
		{
			UIStorageItem item = _createdStorageItems[i];
			_createdStorageItems.RemoveAt(i);
			Destroy(item.gameObject);
		}

		ResetScroll();
	}

	public void OnCloseButtonClicked()
	{
		UIManager.Instance.CloseStorageUI();
	}

	public void ResetScroll()
	{
		// 1 puts a vertical ScrollRect at its top.
		Scroll.verticalNormalizedPosition = 1;
	}
}
