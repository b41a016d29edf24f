/*
 * Collapsible panel of reputation per department: one button toggles the list open and closed,
 * swapping the open and close icons, and SetReputations writes the total and each department's
 * value, marking values at the maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIReputationPerDepartment : MonoBehaviour
{
    public Text TotalReputationAmount;

    public GameObject ReputationsPanel;
    public GameObject ImageOpen;
    public GameObject ImageClose;

    public Text TireReputation;
    public Text OilReputation;
    public Text WashReputation;
    public Text PaintReputation;
    public Text BatteryReputation;
    public Text CoolingFluidReputation;
    public Text BrakeFluidReputation;

    void Awake()
    {
        // Starts with the open icon shown, meaning the list is treated as closed; the list's own
        // active state is not set here.
        ImageOpen.SetActive(true);
        ImageClose.SetActive(false);
    }

    public void OnOpenCloseButtonClicked()
    {
        // The open icon's visibility is the only record of state, so the three objects must stay
        // in step.
        if (ImageOpen.activeInHierarchy)
        {
            ReputationsPanel.SetActive(true);
            ImageOpen.SetActive(false);
            ImageClose.SetActive(true);
        }
        else
        {
            ReputationsPanel.SetActive(false);
            ImageOpen.SetActive(true);
            ImageClose.SetActive(false);
        }
    }

    internal void SetReputations(int totalReputation, Dictionary<CarMaintenance, int> reputations)
    {
        TotalReputationAmount.text = totalReputation.ToString();
        // Each of the seven departments is read with the indexer, so a dictionary missing any of
        // them throws KeyNotFoundException.
        TireReputation.text = reputations[CarMaintenance.Tire].ToString() + StringMaxIfNeeded(reputations[CarMaintenance.Tire]);
        OilReputation.text = reputations[CarMaintenance.Oil].ToString() + StringMaxIfNeeded(reputations[CarMaintenance.Oil]);
        WashReputation.text = reputations[CarMaintenance.CarWash].ToString() + StringMaxIfNeeded(reputations[CarMaintenance.CarWash]);
        PaintReputation.text = reputations[CarMaintenance.Paint].ToString() + StringMaxIfNeeded(reputations[CarMaintenance.Paint]);
        BatteryReputation.text = reputations[CarMaintenance.Battery].ToString() + StringMaxIfNeeded(reputations[CarMaintenance.Battery]);
        CoolingFluidReputation.text = reputations[CarMaintenance.CoolingFluid].ToString() + StringMaxIfNeeded(reputations[CarMaintenance.CoolingFluid]);
        BrakeFluidReputation.text = reputations[CarMaintenance.BrakeFluid].ToString() + StringMaxIfNeeded(reputations[CarMaintenance.BrakeFluid]);
    }

    private string StringMaxIfNeeded(int reputation)
    {
        // Exact equality with GameManager's per-department maximum: with a maximum of 100, 100
        // shows "100 (max)" and 99 shows "99".
        return reputation == GameManager.Instance.MaxReputationPerDepartment ? " (max)" : String.Empty;
    }
}
