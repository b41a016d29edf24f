/*
 * Callback for a click on a worker's action UI, identified by worker name.
 */
using UnityEngine;

public interface IActionUiController  {
	void OnActionUiClicked(string workerName);
}
