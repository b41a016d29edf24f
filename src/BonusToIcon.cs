using UnityEngine;

/// <summary>
/// Inspector pair giving the sprite shown for an item bonus. GameManager.GetIconForBonus searches
/// these.
/// </summary>
[System.Serializable]
public class BonusToIcon
{
    public ItemBonus Bonus;
    public Sprite Icon;
}
