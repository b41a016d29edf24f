/*
 * One storage row. It looks up the ItemSpec for an owned item's id through GameManager and shows
 * the localized name and description, the multiplier, the icons, and the owned count prefixed with
 * "x ", so a count of 3 shows as "x 3".
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UIStorageItem : MonoBehaviour
{
	public Text NameText;
	public Text DescriptionText;
	public Text MultiplierAmount;
	public Image ItemImage;
	public Image BonusImage;
	public Text ItemCount;

	internal void SetInfo(ItemBought item, UIStorage controller)
	{
        ItemSpec itemSpec=GameManager.Instance.GetItemSpecFromId(item.ItemSpecId);
		NameText.text = LanguageManager.GetTextInCurrentLanguage(itemSpec.Name);
		MultiplierAmount.text = itemSpec.BonusMultiplier.ToString(CultureInfo.InvariantCulture);
		ItemImage.sprite = itemSpec.Icon;
		ItemCount.text = "x " + item.Count.ToString(CultureInfo.InvariantCulture);
        DescriptionText.text = LanguageManager.GetTextInCurrentLanguage(itemSpec.Description);
		BonusImage.sprite = GameManager.Instance.GetIconForBonus(itemSpec.Bonus);
	}
}
