/*
 * Builds the staff list, one UIStaffButton per WorkerSpec, and tracks which button shows the
 * selection arrow. SetInfo destroys and recreates the buttons, while UpdateInfo re-initializes
 * existing buttons matched by their displayed name. Both first clear any highlight, the statistics
 * panel and the arrow. Clicking a worker asks UIManager to show its statistics; only if that
 * succeeds does the arrow move to that button and the worker get highlighted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStaffPanel : MonoBehaviour
{
	public UIStaffButton StaffPrefab;
	public RectTransform StaffParent;
	public GameObject BuyNewWorkerButton;

	private int _workersCount;

	private List<UIStaffButton> _createdStaffItems = new List<UIStaffButton>();
	/// <summary>
	/// Button whose arrow is currently shown, or null when none is.
	/// </summary>
	private UIStaffButton _currentlyShowingArrow;

	public void OnDisable()
	{
		for (int i = _createdStaffItems.Count - 1; i >= 0; i--)
		{
			UIStaffButton item = _createdStaffItems[i];
			_createdStaffItems.Remove(_createdStaffItems[i]);
			Destroy(item.gameObject);
		}
	}

	internal void SetInfo(List<WorkerSpec> list)
	{
		if(_currentlyShowingArrow != null)
		{
			StaffManager.Instance.UnhighlightAllWorkers();
			UIManager.Instance.StaffCharacteristicsPanel.gameObject.SetActive(false);
			_currentlyShowingArrow.Arrow.SetActive(false);
			_currentlyShowingArrow = null;
		}

		for (int i = _createdStaffItems.Count - 1; i >= 0; i--)
		{
			UIStaffButton item = _createdStaffItems[i];
			_createdStaffItems.Remove(_createdStaffItems[i]);
			Destroy(item.gameObject);
		}
		_workersCount = list.Count;
		for (int i = 0; i < list.Count; i++)
		{
			UIStaffButton newStaffButton = Instantiate(StaffPrefab);
			newStaffButton.gameObject.SetActive(true);
			newStaffButton.transform.SetParent(StaffParent, false);
			newStaffButton.Initialize(list[i], this);
			_createdStaffItems.Add(newStaffButton);
		}

		// At exactly 4 workers the buy button is hidden; nothing in this class shows it again.
		if (_workersCount == 4)
		{
			HideButtonBuyWorker();
		}
	}

	internal void UpdateInfo(List<WorkerSpec> list)
	{
		if (_currentlyShowingArrow != null)
		{
			StaffManager.Instance.UnhighlightAllWorkers();
			UIManager.Instance.StaffCharacteristicsPanel.gameObject.SetActive(false);
			_currentlyShowingArrow.Arrow.SetActive(false);
			_currentlyShowingArrow = null;
		}
		_workersCount = list.Count;
		
		// Buttons are matched to workers by label text. A worker without a button gets none, and a
		// button with no matching worker keeps its old data.
		foreach(UIStaffButton staffButton in _createdStaffItems)
		{
			foreach(WorkerSpec worker in list)
			{
				if(worker.Name.Equals(staffButton.StaffName.text))
				{
					staffButton.Initialize(worker, this);
				}
			}
		}

		if (_workersCount == 4)
		{
			HideButtonBuyWorker();
		}
	}

	public void OnStaffButtonClicked(string workerName)
	{
		bool statisticsIsDisplayed = UIManager.Instance.ShowWorkerStatistics(StaffManager.Instance.GetWorkerSpec(workerName));
		// The previous arrow is cleared whether or not the statistics panel opened.
		if (_currentlyShowingArrow != null)
		{
			_currentlyShowingArrow.Arrow.SetActive(false);
		}
		if (statisticsIsDisplayed)
		{
			foreach (UIStaffButton staffButton in _createdStaffItems)
			{
				if(staffButton.StaffName.text.Equals(workerName))
				{
					_currentlyShowingArrow = staffButton;
					staffButton.EnableArrow();
					StaffManager.Instance.HighlightWorker(staffButton.StaffName.text);
					break;
				}
			}

			// A successful display with no button carrying that name only logs an error.
			if(_currentlyShowingArrow == null)
			{
				Debug.LogError("worker was not found " + workerName);
			}
		}
		else
		{
			_currentlyShowingArrow = null;
		}
	}

	private void HideButtonBuyWorker()
	{
		BuyNewWorkerButton.SetActive(false);
	}

}
