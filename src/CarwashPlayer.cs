/*
 * Holds the player's profile in memory and keeps it in step with GameManager and StaffManager.
 * SetInfo loads a CarwashPlayerInfoSpec into the player and those managers, and GetPlayerInfo
 * builds one back from the same sources. Wealth and reputation changes are saved at once, and a
 * reputation change is also sent through GameSparksManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarwashPlayer
{
    public string Name;
    public int Wealth;
    public int Level;
    public int TotalReputation;
    public List<ItemBought> Items;
    public void SetInfo(CarwashPlayerInfoSpec playerInfo)
    {
        Name = playerInfo.Name;
        Wealth = playerInfo.Wealth;
        Level = playerInfo.Level;
        // The list reference is shared with the spec, so later OnItemBought and ConsumeItem
        // changes also show in that spec object.
        Items = playerInfo.Items;
        StaffManager.Instance.SetWorkers(playerInfo.Workers);
        GameManager.Instance.SetReputations(playerInfo.Reputations);
        // This must run after SetReputations, because the total is read back from the reputations
        // just stored.
        TotalReputation = GameManager.Instance.GetTotalReputation();
        GameManager.Instance.UnlockedDepartments = playerInfo.UnlockedDepartments;
        GameManager.Instance.DisposeAreaALL.SetDisposedMaterials(playerInfo.DisposedMaterials);
    }

    public CarwashPlayerInfoSpec GetPlayerInfo()
    {
        var material = GameManager.Instance.DisposeAreaALL.GetDisposedMaterials();
        var playerInfoSpec = new CarwashPlayerInfoSpec(Name, Wealth, Level, GameManager.Instance.GetReputationPerDepartment(), Items, StaffManager.Instance.GetWorkersSpecs(), GameManager.Instance.UnlockedDepartments, material);
        return playerInfoSpec;
    }

    internal void IncreaseWealthAndSaveData(int amount)
    {
        
        Wealth += amount;
        GameManager.Instance.SaveData();
    }

    internal void ReduceWealthAndSaveData(int amount)
    {
       
        Wealth -= amount;

        // Clamps at zero: with Wealth 50, a reduction of 80 leaves 0 rather than -30.
        if (Wealth < 0)
        {
            Wealth = 0;
        }

        GameManager.Instance.SaveData();
    }

    internal void SetReputationAndSaveData(int totalReputation)
    {
        // An unchanged total returns here, skipping the save and both sends.
        if (TotalReputation == totalReputation)
        {
            return;
        }
        TotalReputation = totalReputation;
        GameManager.Instance.SaveData();
        SendReputation();
        SendQuestionsInfo(GameManager.Instance.GetPlayerQuestionsInfo());
       
    }

    private void SendReputation()
    {
        GameSparksManager.Instance.SendReputationForLeaderboard(TotalReputation);
       
    }

    private void SendQuestionsInfo(string questionsInfo)
    {
         GameSparksManager.Instance.SendQuestionsInfo(questionsInfo);
    }

    public void OnItemBought(ItemBought item)
    {
        // Merges by ItemSpecId: buying 2 of an item already held as 3 leaves one entry with 5.
        // Otherwise the passed object itself is added.
        foreach (var itemInList in Items)
        {
            if (itemInList.ItemSpecId == item.ItemSpecId)
            {
                itemInList.Count += item.Count;
                return;
            }
        }
        Items.Add(item);
    }

    internal void ConsumeItem(ItemSpec item)
    {
        // Only the first match from the end is decremented, and its entry is removed once its
        // count reaches 0. No match leaves Items unchanged.
        for (int i = (Items.Count - 1); i >= 0; i--)
        {
            if (Items[i].ItemSpecId == item.Id)
            {
                Items[i].Count--;
                if (Items[i].Count == 0)
                {
                    Items.RemoveAt(i);
                }
                break;
            }
        }
    }
}
