/*
 * One answer entry in the question panel. It shows an answer's text, an optional image and a tick,
 * and forwards clicks to its UISequence. Of the two Initialize overloads, the text-only one sizes
 * its LayoutElement to fit the text, while the image one leaves the height alone. A coroutine
 * started in Awake repeats the sizing one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISequenceButton : MonoBehaviour
{
	public Text ButtonText;
	public Image AnswerImage;
	public bool IsCorrectAnswer;
	public UISequence Controller;
	public GameObject TickImage; 
	private AnswerSpec _currentAnswer;
	private LayoutElement _layoutElement;

	public void Awake()
	{
		StartCoroutine(SetHeight());
	}

	public void OnClicked()
	{
		Controller.OnAnswerClicked(this);
	}
	
	public void OnAnswerIconClicked()
	{
		Controller.OnAnswerIconClicked(AnswerImage.sprite);
	}

	public void Initialize(AnswerSpec answer, UISequence controller)
	{
		_layoutElement = GetComponent<LayoutElement>();
		_currentAnswer = answer;
		Controller = controller;
		ButtonText.text = answer.Text;
		// Height is the text's preferred height plus 10, with a minimum of 28: a preferred height
		// of 40 gives 50, while 12 gives 28.
		_layoutElement.preferredHeight = ButtonText.preferredHeight + 10 > 28f ? ButtonText.preferredHeight + 10 : 28f;
		IsCorrectAnswer = answer.IsCorrectAnswer;
	}


	// This is so that the other way of calculating the height of answer boxes can work, which is based on the box that's 
	// supposed to hold the text
	private IEnumerator SetHeight()
	{
		// Waits one frame so the text's preferred height reflects the assigned text and layout
		// before resizing.
		yield return null;
		DoSetHeight();
	}


	[ContextMenu("Set Height")]
	public void DoSetHeight()
	{
		// Only the text-only Initialize sets _layoutElement, so image buttons skip this.
		if (_layoutElement != null)
		{
			_layoutElement.preferredHeight = ButtonText.preferredHeight + 10 > 28f ? ButtonText.preferredHeight + 10 : 28f;
		}

	}

	public void Initialize(AnswerSpec answer, Sprite answerImage,  UISequence controller)
	{
		_currentAnswer = answer;
		Controller = controller;
		ButtonText.text = answer.Text;
		AnswerImage.sprite = answerImage;
		IsCorrectAnswer = answer.IsCorrectAnswer;
	}

	internal void GetUnclicked()
	{
		TickImage.SetActive(false);
	}

	internal void GetClicked()
	{
		TickImage.SetActive(true);
	}
}
