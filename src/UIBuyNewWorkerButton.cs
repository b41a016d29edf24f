/*
 * Locks the UI, then starts the worker-hire flow in StaffManager, which re-enables interactions
 * when money is short.
 */
using UnityEngine;

public class UIBuyNewWorkerButton : MonoBehaviour
{
    public void OnClicked()
    {
        UIManager.Instance.DisableInterations();
        StaffManager.Instance.OnBuyWorkerClicked();
    }
}
