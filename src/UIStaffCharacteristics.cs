/*
 * Shows a worker's name with expertise and health bars, scaling each bar's width by its value
 * clamped to 0..100. A value of 35 gives 0.35 width and 150 gives full width. Displaying reports
 * whether a given name is the one shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStaffCharacteristics : MonoBehaviour
{
    public Text Header;
    public Image Expertise;
    public Image Health;

    private string _workerNameDisplaying = string.Empty;

    internal bool Displaying(string workerName)
    {
        return workerName.Equals(_workerNameDisplaying);
    }

    internal void Show(WorkerSpec workerSpec)
    {
        _workerNameDisplaying = workerSpec.Name;
        Header.text = workerSpec.Name;
        Expertise.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Clamp(workerSpec.Expertise, 0, 100) / 100f, 1f, 1f);
        Health.GetComponent<RectTransform>().localScale = new Vector3(Mathf.Clamp(workerSpec.Health, 0, 100) / 100f, 1f, 1f);
    }

}
