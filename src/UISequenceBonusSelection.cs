/*
 * Lists the player's owned items that affect a given maintenance department, so the player can
 * pick bonuses before answering. Initialize spawns one UIBonusItem per matching owned item and
 * starts an empty selection. Each item reports its toggles through OnBonusClicked, and UISequence
 * reads the result with GetItemsSelected. Disabling the panel destroys the spawned items and
 * rewinds the scroll view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISequenceBonusSelection : MonoBehaviour
{
	public UIBonusItem ItemPrefab;
	public RectTransform ItemParent;
	public ScrollRect Scroll;

	private List<UIBonusItem> _createdBonusItems = new List<UIBonusItem>();
	private List<ItemSpec> _itemsSelected;

	internal void Initialize(CarMaintenance serviceType)
	{
		DisplayItems(serviceType);
		// Built after the items are displayed. It is returned by reference from GetItemsSelected,
		// so the caller sees the live list.
		_itemsSelected = new List<ItemSpec>();
	}

	public void OnDisable()
	{
		ClearAllItems();
	}

	public void DisplayItems(CarMaintenance itemTypeSelected)
	{
		List<ItemBought> items = GameManager.Instance.GetPlayerItems();

		foreach (ItemBought item in items)
		{
			// needs to target the same department
			if (!GameManager.Instance.GetItemSpecFromId(item.ItemSpecId).AffectedTypes.Contains(itemTypeSelected))
			{
				continue;
			}
			UIBonusItem newItem = Instantiate(ItemPrefab);
			newItem.gameObject.SetActive(true);
			// Passing false keeps the prefab's local layout values instead of preserving its world
			// position.
			newItem.transform.SetParent(ItemParent, false);
			newItem.SetInfo(GameManager.Instance.GetItemSpecFromId(item.ItemSpecId), this);
			_createdBonusItems.Add(newItem);
		}
		ResetScroll();
	}

	private void ClearAllItems()
	{
		for (int i = _createdBonusItems.Count - 1; i >= 0; i--)
		{
			UIBonusItem item = _createdBonusItems[i];
			_createdBonusItems.RemoveAt(i);
			Destroy(item.gameObject);
		}
		ResetScroll();
	}

	internal void OnBonusClicked(ItemSpec itemSpec, bool isActive)
	{
		if(isActive)
		{
			_itemsSelected.Add(itemSpec);
		}
		else
		{
			// Remove drops only the first equal entry, so an item added twice needs two
			// deactivations.
			_itemsSelected.Remove(itemSpec);
		}
	}

	internal List<ItemSpec> GetItemsSelected()
	{
		return _itemsSelected;
	}

	public void ResetScroll()
	{
		Scroll.verticalNormalizedPosition = 1f;
	}
}
