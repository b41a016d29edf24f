using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Slides a short message up from below the screen to its placed position, then off the top, and
/// destroys itself.
/// </summary>
public class UISmallMessage : MonoBehaviour
{
	public Text Header;
	public Text Body;

	// Initial position in the middle of the screen
	Vector3? _middlePosition = null;
	// Initial position down-left of the screen
	Vector3 _startPosition;

	/// Final position up-right of the screen
	Vector3 _finalPosition;

	private void OnEnable()
	{
		// The first enable captures the layout position as the resting point; later enables reuse
		// it, so moving the object afterwards does not change where it stops.
		if (_middlePosition == null)
		{
			_middlePosition = transform.position;
			_startPosition = _middlePosition.Value;
			_finalPosition = _middlePosition.Value;
		}

		// Use middle position to set the other two positions so that they're at height of middle one
		_startPosition = new Vector3(_startPosition.x, -(GetComponent<RectTransform>().sizeDelta.y / 2), _startPosition.z);
		_finalPosition = new Vector3(_finalPosition.x, Screen.height + (GetComponent<RectTransform>().sizeDelta.y / 2), _finalPosition.z);
		iTween.Stop(gameObject);
		TweenToPosition();
	}

	private void TweenToPosition()
	{
		transform.position = _startPosition;
		iTween.MoveTo(gameObject, _middlePosition.Value, 1);
	}

	internal void SetContent(string header, string body)
	{
		Header.text = header;
		Body.text = body;
		// A new message cancels any pending auto-hide from the previous one.
		StopCoroutine("DoHideAfterSeconds");
	}

	internal void HideAfterSeconds(int interval)
	{
		StopCoroutine("DoHideAfterSeconds");
		StartCoroutine("DoHideAfterSeconds", interval);
	}

	IEnumerator DoHideAfterSeconds(int interval)
	{
		float timeStarted = Time.realtimeSinceStartup;
		// Counts real time so the message still hides when Time.timeScale is zero.
		while (Time.realtimeSinceStartup - timeStarted < interval)
		{
			yield return null;
		}
		TweenOutOfScreen();
	}

	public void TweenOutOfScreen()
	{
		StopCoroutine("DoHideAfterSeconds");
		// Destroys when the 1-second tween ends, in real time as the tween runs.
		iTween.MoveTo(gameObject, iTween.Hash("position", _finalPosition, "time", 1, "ignoretimescale", true, "oncomplete", "DestroyAfterTime"));
	}

	private void DestroyAfterTime()
	{
		Destroy(gameObject);
	}
}
