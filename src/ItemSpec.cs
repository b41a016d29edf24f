/*
 * A serializable description of a purchasable item; CarwashPlayer.ConsumeItem matches its Id
 * against ItemBought.ItemSpecId.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemSpec
{
    public int          Id;
    public string       Name;
    public string       Description;
    public Sprite       Icon;
    public int          Price;
    public ItemBonus    Bonus;
    public float        BonusMultiplier;
    public List<CarMaintenance> AffectedTypes;
}
