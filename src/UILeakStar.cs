/*
 * Keeps a click target over a world point and counts clicks down from three, passing each click to
 * its OilLeak controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILeakStar : MonoBehaviour {
	public OilLeak Controller;
    public Text RemainingClicks;

	private Vector3 _worldPosition;
	private int _remainingClicks;

	public void DisplayInWorldPosition(Vector3 worldPosition)
	{
		_worldPosition = worldPosition;
		_remainingClicks = 3;
		RemainingClicks.text = string.Empty + _remainingClicks;
		// Started by name, so only StopCoroutine with the same string can end the follow loop,
		// which never exits on its own.
		StartCoroutine ("DisplayInPoint");
	}

	IEnumerator DisplayInPoint()
	{
		while (true) 
		{
			transform.position = Camera.main.WorldToScreenPoint (_worldPosition);
			yield return 0;
		}
	}

	public void OnClick()
	{
		Debug.Log ("clicked");
		_remainingClicks--;
		RemainingClicks.text = string.Empty + _remainingClicks;
		Controller.OnClicked();
	}
}
