/*
 * One entry in a bonus selection list. SetInfo fills the labels and icons from an ItemSpec and
 * remembers the owning UISequenceBonusSelection. Each click toggles a glow and reports the item
 * with its new selected state.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UIBonusItem : MonoBehaviour
{
	public Text ItemName;
	public Text MultiplierAmount;
	public Image Icon;
    public Image BonusIcon;
	public GameObject ItemSelectedGlow;


	private UISequenceBonusSelection _controller;
	private ItemSpec _itemSpec;

	private void Start()
	{
		ItemSelectedGlow.SetActive(false);
	}

	internal void SetInfo(ItemSpec itemSpec, UISequenceBonusSelection controller)
	{
		_itemSpec = itemSpec;
		_controller = controller;
		ItemName.text = LanguageManager.GetTextInCurrentLanguage(itemSpec.Name);
		MultiplierAmount.text = itemSpec.BonusMultiplier.ToString(CultureInfo.InvariantCulture);
		Icon.sprite = itemSpec.Icon;
		BonusIcon.sprite = GameManager.Instance.GetIconForBonus(itemSpec.Bonus);
	}

	public void OnItemClicked()
	{
		// The glow's active state doubles as the selection flag, so the controller receives the
		// value that was just toggled.
		ItemSelectedGlow.SetActive(!ItemSelectedGlow.activeInHierarchy);
		_controller.OnBonusClicked(_itemSpec, ItemSelectedGlow.activeInHierarchy);
	}

}
