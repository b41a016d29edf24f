/*
 * One shop row. SetInfo fills the localized name and description, price, multiplier and icons from
 * an ItemSpec and resets the chosen count to zero. Plus and minus buttons change the count,
 * refresh its label and ask the owning UIShop to recompute the total. GetCost and GetItemBought
 * expose price times count and the id-count pair.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


public class UIShopItem : MonoBehaviour
{
	public Text NameText;
	public Text PriceText;
	public Text ItemCount;
	public Text MultiplierAmount;
	public Text Description;
	public Image ItemImage;
	public Image BonusImage;

	private UIShop _controller;
	private int _currentNumberOfItems;
	private ItemSpec _currentItemSpec;

	internal void SetInfo(ItemSpec itemSpec, UIShop controller)
	{
		_currentItemSpec = itemSpec;
		_controller = controller;
		NameText.text = LanguageManager.GetTextInCurrentLanguage(itemSpec.Name);
		Description.text = LanguageManager.GetTextInCurrentLanguage(itemSpec.Description);
		PriceText.text = itemSpec.Price.ToString(CultureInfo.InvariantCulture);
		MultiplierAmount.text = itemSpec.BonusMultiplier.ToString(CultureInfo.InvariantCulture);
		ItemImage.sprite = itemSpec.Icon;
		BonusImage.sprite = GameManager.Instance.GetIconForBonus(itemSpec.Bonus);
		_currentNumberOfItems = 0;
		UpdateItemCount();
	}

	void UpdateItemCount()
	{
		ItemCount.text = _currentNumberOfItems.ToString(CultureInfo.InvariantCulture);
	}

	public void OnPlusButtonClicked()
	{
		_currentNumberOfItems++;
		UpdateItemCount();
		_controller.OnItemsBoughtChanged();
	}

	/// <summary>
	/// The count never drops below zero; a minus click at zero changes nothing and sends no update.
	/// </summary>
	public void OnMinusButtonClicked()
	{
		if (_currentNumberOfItems > 0)
		{
			_currentNumberOfItems--;
			UpdateItemCount();
			_controller.OnItemsBoughtChanged();
		}
	}

	/// <summary>
	/// Price times count, so 3 of an item priced 25 costs 75.
	/// </summary>
	internal int GetCost()
	{
		return _currentNumberOfItems*_currentItemSpec.Price;
	}

	internal ItemBought GetItemBought()
	{
		return new ItemBought() {ItemSpecId=_currentItemSpec.Id, Count=_currentNumberOfItems};
	}
}
