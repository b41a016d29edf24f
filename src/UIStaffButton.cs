/*
 * A staff list button that shows a worker's name, is clickable only while the worker's health is
 * above zero, reports clicks to its panel by name, and can show or hide an arrow.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStaffButton : MonoBehaviour {
    public Text StaffName;
    public GameObject Arrow;

    Button _button;
    UIStaffPanel _controller;

    void Awake () {
        _button = GetComponent<Button> ();
    }

    public void OnClicked () {
        _controller.OnStaffButtonClicked (StaffName.text);
    }

    /// <summary>
    /// Must run after Awake has cached the Button, and before any click, since OnClicked uses the
    /// controller set here.
    /// </summary>
    internal void Initialize (WorkerSpec workerSpec, UIStaffPanel controller) {
        _controller = controller;
        StaffName.text = workerSpec.Name;
        _button.interactable = (workerSpec.Health > 0);
    }

    public void EnableArrow () {
        Arrow.SetActive (true);
    }

    public void DisableArrow () {
        Arrow.SetActive (false);
    }
}
