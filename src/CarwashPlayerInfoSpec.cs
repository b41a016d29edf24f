/*
 * A serializable snapshot of the player's profile, built by CarwashPlayer.GetPlayerInfo and read
 * back by CarwashPlayer.SetInfo.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarwashPlayerInfoSpec
{
    public string                           Name;
    public int                              Wealth;
    public int                              Level;
    public List<ItemBought>                 Items;
    public List<WorkerSpec>                 Workers;
    public List<CarMaintenance>             UnlockedDepartments;
    public List<DisposedMaterialSpec>       DisposedMaterials;
    public List<ReputationForDepartment>    Reputations;
    /// <summary>
    /// The constructor does not assign this field, so specs built through it keep the default of 0.
    /// </summary>
    public long                             MaxItemIdUntilNow;

    /// <summary>
    /// Reputations is the fourth parameter even though its field is declared later, so callers must
    /// pass arguments in this order; the lists are stored by reference, not copied.
    /// </summary>
    public CarwashPlayerInfoSpec(string name, int wealth, int level, List<ReputationForDepartment> reputations, 
        List<ItemBought> items, List<WorkerSpec> workers, 
        List<CarMaintenance> unlockedDepartments, List<DisposedMaterialSpec> disposedMaterials)
    {
        Name = name;
        Wealth = wealth;
        Level = level;
        Items = items;
        Workers = workers;
        Reputations = reputations;
        UnlockedDepartments = unlockedDepartments;
        DisposedMaterials = disposedMaterials;
    }
}
