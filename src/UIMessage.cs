/*
 * Modal message that slides up from below the screen to its resting spot on each enable, and out
 * above the top edge when dismissed. Its buttons call either the SetContent callbacks or, in
 * dispose mode, GameManager's disposal actions, and each button that closes it re-enables
 * UIManager interactions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMessage : MonoBehaviour {

	public Text Header;
	public Text Body;
	public GameObject AcceptButton;
	public GameObject CancelButton;
	public GameObject CloseButton;

	/// <summary>
	/// Null until the first enable, which records the position at that moment as the resting spot;
	/// later enables reuse it.
	/// </summary>
	private Vector3? _middlePosition;
	private Vector3 _startPosition;
	private Vector3 _finalPosition;

	private bool _isDispose;
	System.Action _onAcceptButtonClicked;
	System.Action _onCancelButtonClicked;

	void OnEnable()
	{
		if (_middlePosition == null) 
		{
			_middlePosition = transform.position;
			_startPosition = _middlePosition.Value;
			_finalPosition = _middlePosition.Value;
		}

		// Start is half the height below the bottom edge, end half the height above Screen.height:
		// for a height of 200, y goes from -100 to Screen.height + 100.
		_startPosition = new Vector3 (_startPosition.x
            , -(GetComponent<RectTransform>().sizeDelta.y/2), _startPosition.z);
        _finalPosition = new Vector3 (_finalPosition.x
            , Screen.height + GetComponent<RectTransform>().sizeDelta.y / 2
            , _finalPosition.z);

        TweenToPosition ();
	}

	void OnDisable()
	{
		// Buttons are hidden on disable, so they show only after SetContent turns them on again.
		AcceptButton.SetActive (false);
		CancelButton.SetActive (false);
	}

	internal void SetContent(string header, string body, string acceptButtonText, string cancelButtonText
		, System.Action onAcceptButtonClicked, System.Action onCancelButtonClicked, bool isDispose)
	{
		_isDispose = isDispose;
		CloseButton.SetActive (isDispose);
		_onAcceptButtonClicked = onAcceptButtonClicked;
		_onCancelButtonClicked = onCancelButtonClicked;
		
		Header.text = header;
		Body.text = body;
		AcceptButton.SetActive (true);
		AcceptButton.GetComponentInChildren<Text> ().text = acceptButtonText;
		CancelButton.SetActive (true);
		CancelButton.GetComponentInChildren<Text> ().text = cancelButtonText;

		// Cancels a pending auto-hide started by name, so it cannot slide out the new content.
		StopCoroutine ("DoHideAfterSeconds");		
	}

	private IEnumerator DoHideAfterSeconds(int interval)
	{
		float timeStarted = Time.time;
		while (Time.time - timeStarted < interval) 
		{
			yield return 0;
		}
		TweenOutOfScreen ();
	}

	private void TweenToPosition()
	{		
		transform.position = _startPosition;
		iTween.MoveTo (gameObject, _middlePosition.Value, 1);
	}

	private void TweenOutOfScreen()
	{
		iTween.MoveTo (gameObject, _finalPosition, 1);
		Invoke ("DisableAfterTime", 1);
	}

	private void DisableAfterTime()
	{
		gameObject.SetActive (false);
	}

	public void OnCloseButtonClicked()
	{
        UIManager.Instance.EnableInteractions();
		gameObject.SetActive (false);
	}

	public void OnAcceptButtonClicked()
	{
		if (_isDispose) 
		{
			// In dispose mode a refusal from GameManager returns early, leaving the message open.
			if (GameManager.Instance.PlayerWantsToDisposeProperly ()) 
			{
				GameManager.Instance.OnCollectMaterialsProperlyClicked ();
			} 
			else 
			{
				return;
			}
		}
		else 
		{
			// Outside dispose mode the callbacks must be non-null, since they are invoked
			// directly.
			_onAcceptButtonClicked ();
		}
        UIManager.Instance.EnableInteractions();
        gameObject.SetActive (false);
	}

	public void OnCancelButtonClicked()
	{
		if (_isDispose) 
		{
			GameManager.Instance.OnThrowMaterialsAtSeaClicked ();
		} 
		else 
		{
			_onCancelButtonClicked();
		}
        UIManager.Instance.EnableInteractions();
        gameObject.SetActive (false);
	}
}
