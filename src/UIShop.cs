/*
 * A shop panel that lists purchasable items for one maintenance department at a time. On each
 * enable it slides in, rebuilds the localized department dropdown, and creates a UIShopItem for
 * each item in GameManager.ItemsForShop whose affected types include the selected department. Rows
 * report count changes through OnItemsBoughtChanged, which totals every row and enables Buy only
 * when the player can afford it. Buying turns rows with a nonzero cost into ItemBought entries for
 * UIManager, and disabling the panel destroys all rows.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


public class UIShop : MonoBehaviour
{
	public UIShopItem ItemPrefab;
	public RectTransform ItemParent;
	public ScrollRect Scroll;
	public Text TotalCost;
	public Button BuyButton;
	public Dropdown DepartmentSelection;
	public Text SelectedItemText;

	/// <summary>
	/// Captured on the first enable only, so each later slide ends at the same place.
	/// </summary>
	private Vector3? _middlePosition;
	private Vector3 _startPosition;
	private Vector3 _finalPosition;

	private List<UIShopItem> _createdShopItems = new List<UIShopItem>();


	private void Start()
	{
		SetDropdownItems();
	}

	private void OnEnable()
	{
		if (_middlePosition == null)
		{
			_middlePosition = transform.position;
			_startPosition = _middlePosition.Value;
			_finalPosition = _middlePosition.Value;
		}

		// The start point is half the panel's height below the screen's bottom edge.
		_startPosition = new Vector3(_startPosition.x, -(GetComponent<RectTransform>().sizeDelta.y/2),
			_startPosition.z);

		_finalPosition = new Vector3(_finalPosition.x, Screen.width + GetComponent<RectTransform>().sizeDelta.y,
			_finalPosition.z);

		TweenToPosition();
		SetDropdownItems();
		// The label key is the department name from GetDepartmentFromInt plus "Department", the
		// same keys the dropdown options use.
		SelectedItemText.text = LanguageManager.GetTextInCurrentLanguage(GetDepartmentFromInt(DepartmentSelection.value) + "Department");
		// Indices 0 to 2 cast straight to CarMaintenance, and higher indices shift up by one, so
		// index 3 gives value 4 and index 6 gives 7; enum value 3 is never offered here.
		DisplayItems(GameManager.Instance.ItemsForShop,
			(DepartmentSelection.value < 3 ? (CarMaintenance) DepartmentSelection.value : (CarMaintenance) (DepartmentSelection.value + 1)));
		// Fresh rows have a count of zero, so this shows a total of 0 and sets Buy from current
		// wealth.
		OnItemsBoughtChanged();
	}

	public void OnDisable()
	{
		ClearAllItems();
	}

	/// <summary>
	/// Options are cleared first so calls from both Start and OnEnable do not stack duplicates.
	/// Their order must match GetDepartmentFromInt and the index shift used for filtering.
	/// </summary>
	void SetDropdownItems()
	{
		DepartmentSelection.options.Clear();
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Tire.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Oil.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.CarWash.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Paint.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.Battery.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.BrakeFluid.ToString() + "Department") });
		DepartmentSelection.options.Add(new Dropdown.OptionData { text = LanguageManager.GetTextInCurrentLanguage(CarMaintenance.CoolingFluid.ToString() + "Department") });
	}

	/// <summary>
	/// Names exist only for indices 0 to 6; any other index logs an error and returns an empty
	/// string.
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
				Debug.LogError("Wrong index for shop" + index);
				return string.Empty;
		}
	}

	void ClearAllItems()
	{
		for (int i = _createdShopItems.Count - 1; i >= 0; i--)
		{
			UIShopItem item = _createdShopItems[i];
			_createdShopItems.RemoveAt(i);
			Destroy(item.gameObject);
		}

		ResetScroll();
	}

	void TweenToPosition()
	{
		transform.position = _startPosition;
		iTween.MoveTo(gameObject, _middlePosition.Value, 1);
	}

	/// <summary>
	/// Appends without clearing, so callers clear first. An item gets one row per call when its
	/// AffectedTypes contains the department.
	/// </summary>
	public void DisplayItems(List<ItemSpec> itemsToShow, CarMaintenance itemTypeSelected)
	{
		Debug.LogWarning(itemTypeSelected);
		for (int i = 0; i < itemsToShow.Count; i++)
		{
			if (!itemsToShow[i].AffectedTypes.Contains(itemTypeSelected))
				continue;
			UIShopItem newItem = Instantiate(ItemPrefab);
			newItem.gameObject.SetActive(true);
			newItem.transform.SetParent(ItemParent, false);
			newItem.SetInfo(itemsToShow[i], this);
			_createdShopItems.Add(newItem);
		}
	}

	public void OnSelectedDepartmentChange()
	{
		ClearAllItems();
		DisplayItems(GameManager.Instance.ItemsForShop,
			(DepartmentSelection.value < 3 ? (CarMaintenance) DepartmentSelection.value : (CarMaintenance) (DepartmentSelection.value + 1)));
		OnItemsBoughtChanged();
	}

	/// <summary>
	/// Called by rows after each plus or minus. Example: rows of 2 x 30 and 1 x 50 total 110, so a
	/// wealth of 100 disables Buy.
	/// </summary>
	internal void OnItemsBoughtChanged()
	{
		int totalCostOfItems = GetTotalCostOfItems();

		TotalCost.text = totalCostOfItems.ToString(CultureInfo.InvariantCulture);
		BuyButton.interactable = GameManager.Instance.GetPlayerWealth() >= totalCostOfItems;
	}

	private int GetTotalCostOfItems()
	{
		int totalCostOfItems = 0;
		foreach (UIShopItem shopItem in _createdShopItems)
		{
			totalCostOfItems += shopItem.GetCost();
		}
		return totalCostOfItems;
	}

	/// <summary>
	/// Only rows with a cost above zero become ItemBought entries, and the total goes to UIManager
	/// with them. Changing department destroys rows, so counts on the old department's rows are
	/// lost.
	/// </summary>
	public void OnBuyButtonClicked()
	{
		int totalCostOfItems = GetTotalCostOfItems();

		List<ItemBought> itemsBought = new List<ItemBought>();

		foreach (UIShopItem createdShopItem in _createdShopItems)
		{
			if (createdShopItem.GetCost() > 0)
				itemsBought.Add(createdShopItem.GetItemBought());
		}
		UIManager.Instance.OnItemsBought(itemsBought, totalCostOfItems);
	}

	public void OnCancelButtonClicked()
	{
		UIManager.Instance.CloseShopUI();
	}

	public void ResetScroll()
	{
		Scroll.verticalNormalizedPosition = 1;
	}
}

/// <summary>
/// Pairs an item id with a count; it is used both for purchases and for the player's owned items
/// listed in UIStorage.
/// </summary>
[System.Serializable]
public class ItemBought
{
	public int ItemSpecId;

	public int Count;
}
