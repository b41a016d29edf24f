/*
 * HUD component for a recipe step and a cancel prompt; its only method with an effect is the
 * recipe-finished coroutine, which waits one frame and then calls the callback it was given.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

[RequireComponent (typeof (AudioSource))]
public class UIGameHud : MonoBehaviour {

	public float CancelDuration;
	public Text CurrentStep;
	public Action OnTimeOver;
	public GameObject CrossingTips;
	public AudioClip StepCompleteClip;

	string _currentStep;

	public IEnumerator WaitAndHideRecipeFinished(Action onRecipeFinishHide)
	{
		yield return 0;
		onRecipeFinishHide ();
	}

	public void SetCurrentStep(string step)
	{

	}

	public void StartCountingUp()
	{

	}

	private IEnumerator DoCountUp()
	{
		yield return 0;
	}

	public void ShowCancelRecipe(Action onOk, Action onCancel)
	{

	}
}
