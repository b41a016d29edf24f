/*
 * Screen-space label for a locked department: it shows the department's localized name and icon
 * and follows a world point every frame. As a MultilingualUI it re-localizes in SetText by mapping
 * the department type to a text key. Clicking it disables UI interactions and hands control to the
 * Department.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUnlockDepartmentSceenSpaceUI : MultilingualUI
{
	public Text DepartmentName;
	public Image DepartmentIcon;

	private Department _controller;
	private Vector3 _worldPosition;
	public float HeightFromTarget = 5f;

	public void Initialize(Department controller)
	{
		_controller = controller;
		SetTheText();
	}

	private void SetTheText()
	{
		// SetText can run before Initialize; until a controller is set there is no type to name.
		if (_controller == null)
		{
			return;
		}
		// A type not listed below leaves the previous name in place.
		switch (_controller.Type)
		{
			case CarMaintenance.CarWash:
				DepartmentName.text = LanguageManager.GetTextInCurrentLanguage("Carwash");
				break;
			case CarMaintenance.Oil:
				DepartmentName.text = LanguageManager.GetTextInCurrentLanguage("OilDepartment");
				break;
			case CarMaintenance.Paint:
				DepartmentName.text = LanguageManager.GetTextInCurrentLanguage("PaintDepartment");
				break;
			case CarMaintenance.Tire:
				DepartmentName.text = LanguageManager.GetTextInCurrentLanguage("TiresDepartment");
				break;
			case CarMaintenance.Battery:
				DepartmentName.text = LanguageManager.GetTextInCurrentLanguage("BatteryDepartment");
				break;
			case CarMaintenance.BrakeFluid:
				DepartmentName.text = LanguageManager.GetTextInCurrentLanguage("BrakeFluidDepartment");
				break;
			case CarMaintenance.CoolingFluid:
				DepartmentName.text = LanguageManager.GetTextInCurrentLanguage("CoolingFluidDepartment");
				break;
			
		}
	}

	public override void SetText()
	{
		SetTheText();
	}

	public void DisplayInWorldPosition(Vector3 worldPosition)
	{
		_worldPosition = worldPosition;
		// Started by name, so it can be stopped by name. Calling this again starts a second loop,
		// and both loops read the same _worldPosition.
		StartCoroutine("DisplayInPoint");
	}

	public void SetIcon(Sprite departmentIcon)
	{
		DepartmentIcon.sprite = departmentIcon;
	}

	IEnumerator DisplayInPoint()
	{
		// Never finishes on its own; it repositions every frame until the object is disabled or
		// the coroutine is stopped.
		while (true)
		{
			// Camera.main is looked up each frame and converts the world point to screen pixels.
			transform.position = Camera.main.WorldToScreenPoint(_worldPosition);
			yield return null;
		}
	}

	public void OnClicked()
	{
		UIManager.Instance.DisableInterations();
		_controller.OnUnlockDepartmentClicked();
	}
}
