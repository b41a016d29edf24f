/*
 * Callback raised when the cooldown of the named worker has finished.
 */
using UnityEngine;

public interface ICooldownUiController  {
	void OnCooldownCompleted(string workerName);
}
