/*
 * Shows one multiple-choice maintenance question for a worker and collects the player's answers.
 * Initialize fills the header, progress bar, question text and icon from a QuestionSpec. On the
 * worker's first question it also opens the bonus item panel. It then spawns one answer button per
 * answer in random order; each button calls back OnAnswerClicked, which caps the selection at the
 * number of correct answers. OnOkButtonClicked applies any chosen bonus items and reports a single
 * pass or fail to GameManager. OnDisable destroys the spawned buttons and rewinds the scroll
 * views, so the same panel can be initialized again for the next question.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISequence : MonoBehaviour
{
	public UISequenceButton ButtonPrefab;
	public UISequenceButton ImageButtonPrefab;
	public RectTransform ButtonsParent; 
	public Text Header;
	public Text QuestionWithIcon;
	public Text ReportNumberOfCorrectAnswersWithIcon;
	public Text QuestionWithoutIcon;
	public Text ReportNumberOfCorrectAnswersWithoutIcon;
	public UISequenceBonusSelection BonusSelectionPanel;
	public Button OkButton;
	public ScrollRect Scroll;
	public ScrollRect QuestionScroll1;
	public ScrollRect QuestionScroll2;
	public Image QuestionIcon; 
	public GameObject QuestionIconHolder;
	public GameObject DescriptionPanelWithIcon;
	public GameObject DescriptionPanelWithoutIcon;
	/// <summary>
	/// Maps icon names from the question data to sprites; lookups compare trimmed names and stop at
	/// the first match, so with duplicate names the earlier entry wins.
	/// </summary>
	public List<ImageNames> StringsToImages;
	public Slider ProgressImage;
	public Image MaintenanceIcon;

	private Worker _worker;
	private MaintenanceStage _stage;
	/// <summary>
	/// Answers currently ticked, in click order; recreated by every Initialize and capped at
	/// _numberOfCorrectAnswers by OnAnswerClicked.
	/// </summary>
	private List<UISequenceButton> _buttonsClicked;
	private int _numberOfCorrectAnswers;
	/// <summary>
	/// Not used for any decision here; it is only passed through to GameManager.OnAnswerClicked
	/// with the result.
	/// </summary>
	private bool _isDisposeQuestion;
	public float SuccessPercentage = 0.4f;

	/// <summary>
	/// Every answer button spawned by Initialize, kept so OnDisable can destroy them.
	/// </summary>
	private List<UISequenceButton> _createdButtonItems = new List<UISequenceButton>();

	public void OnDisable()
	{
		// Deactivating the bonus panel fires its own OnDisable, which destroys its item entries.
		BonusSelectionPanel.gameObject.SetActive(false);
		// Walks backwards so removing the current entry never shifts an unvisited one.
		for (int i = _createdButtonItems.Count - 1; i >= 0; i--)
		{
			UISequenceButton item = _createdButtonItems[i];
			_createdButtonItems.Remove(_createdButtonItems[i]);
			Destroy(item.gameObject);
		}
		// A normalized position of 1 is the top, so the next question opens scrolled to its start.
		Scroll.verticalNormalizedPosition = 1f;
		QuestionScroll1.verticalNormalizedPosition = 1f;
		QuestionScroll2.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// The header joins the localized section and stage names. progress goes straight into the
	/// slider value. questionSpec.IconName and questionSpec.Answers must be non-null, since both
	/// are used without checks.
	/// </summary>
	internal void Initialize(Worker worker, MaintenanceStage stage, QuestionSpec questionSpec, bool isDisposeQuestion, float progress)
	{
		MaintenanceIcon.sprite = GameManager.Instance.MaintenaceTypeToDepartment[worker.Section].DepartmentIcon;
		_isDisposeQuestion = isDisposeQuestion;
		_buttonsClicked = new List<UISequenceButton>();
		// OK stays disabled until OnAnswerClicked sees exactly NumberOfCorrectAnswers ticks.
		OkButton.interactable = false;
		_worker = worker;
		_stage = stage;
		_numberOfCorrectAnswers = questionSpec.NumberOfCorrectAnswers;
		Debug.LogWarning("Add text with number of selected answers");

		Header.text = LanguageManager.GetTextInCurrentLanguage(worker.Section.ToString()) + " : " + LanguageManager.GetTextInCurrentLanguage(stage.ToString());
		ProgressImage.value = progress;


		// Bonus items can be picked only before the worker's first answered question; afterwards
		// the panel stays hidden, and OnOkButtonClicked then skips bonuses.
		if(worker.TaskProgress.QuestionsAnswered > 0)
		{
			BonusSelectionPanel.gameObject.SetActive(false);
		}
		else
		{
			BonusSelectionPanel.Initialize(worker.Section);
			BonusSelectionPanel.gameObject.SetActive(true);
		}

		// The literal icon name "none" selects the text-only layout; any other name uses the icon
		// layout.
		if (questionSpec.IconName.Equals("none"))
		{
			QuestionWithoutIcon.text = questionSpec.Question;
			if (questionSpec.NumberOfCorrectAnswers == 1)
			{
				ReportNumberOfCorrectAnswersWithoutIcon.text = LanguageManager.GetTextInCurrentLanguage("ThereIs1CorrectAnswer");
			}
			else
			{
				// With 3 correct answers this builds the first localized fragment, then " 3 ",
				// then the second fragment.
				ReportNumberOfCorrectAnswersWithoutIcon.text = LanguageManager.GetTextInCurrentLanguage("TextNumberOfCorrectAnswers1") + " " + questionSpec.NumberOfCorrectAnswers + " " + LanguageManager.GetTextInCurrentLanguage("TextNumberOfCorrectAnswers2");
			}
			SetDescriptionWithIcon(false);
		}
		else
		{
			QuestionWithIcon.text = questionSpec.Question;
			if (questionSpec.NumberOfCorrectAnswers == 1)
			{
				ReportNumberOfCorrectAnswersWithIcon.text = LanguageManager.GetTextInCurrentLanguage("ThereIs1CorrectAnswer");
			}
			else
			{
				ReportNumberOfCorrectAnswersWithIcon.text = LanguageManager.GetTextInCurrentLanguage("TextNumberOfCorrectAnswers1") + " " + questionSpec.NumberOfCorrectAnswers + " " + LanguageManager.GetTextInCurrentLanguage("TextNumberOfCorrectAnswers2");
			}
			// If no entry matches, QuestionIcon keeps whatever sprite it already had.
			foreach (ImageNames imageName in StringsToImages)
			{
				if (imageName.Name.Trim().Equals(questionSpec.IconName.Trim()))
				{
					QuestionIcon.sprite = imageName.Image;
					break;
				}
			}
			SetDescriptionWithIcon(true);
		}

		// Shuffles by drawing: each pass picks a random index among the answers still left, spawns
		// that answer and removes it. With 3 answers the draws range over 0..2, then 0..1, then 0,
		// so every answer appears exactly once.
		List<AnswerSpec> answersCopy = new List<AnswerSpec>(questionSpec.Answers);
		for (int i = 0, max = questionSpec.Answers.Count; i < max; i++)
		{
			int randomAnswer = UnityEngine.Random.Range(0, answersCopy.Count);
			// Answers with an icon use the image prefab; if no name matches, the button is given a
			// null sprite.
			if (answersCopy[randomAnswer].Icon != null)
			{
				// try to find sprite for name
				Sprite icon = null;
				foreach (ImageNames imageName in StringsToImages)
				{
					if (imageName.Name.Trim().Equals(answersCopy[randomAnswer].Icon.Trim()))
					{
						icon = imageName.Image;
						break;
					}
				}
				UISequenceButton newAnswer = Instantiate(ImageButtonPrefab);
				newAnswer.transform.SetParent(ButtonsParent);
				// Scale is reset after reparenting, because SetParent keeps the world transform
				// and can leave a non-unit local scale under the layout parent.
				newAnswer.transform.localScale = Vector3.one;
				newAnswer.Initialize(answersCopy[randomAnswer], icon, this);
				newAnswer.gameObject.SetActive(true);
				answersCopy.RemoveAt(randomAnswer);
				_createdButtonItems.Add(newAnswer);
			}
			else
			{
				UISequenceButton newAnswer = Instantiate(ButtonPrefab);
				newAnswer.transform.SetParent(ButtonsParent);
				newAnswer.transform.localScale = Vector3.one;
				newAnswer.Initialize(answersCopy[randomAnswer], this);
				newAnswer.gameObject.SetActive(true);
				answersCopy.RemoveAt(randomAnswer);
				_createdButtonItems.Add(newAnswer);
			}
		}
	}

	// Show or no description panel, different one depending on if it has an image attached
	private void SetDescriptionWithIcon(bool visible)
	{
		QuestionIconHolder.SetActive(visible);
		DescriptionPanelWithIcon.SetActive(visible);
		DescriptionPanelWithoutIcon.SetActive(!visible);
	}

	/// <summary>
	/// Toggles a button. Clicking a ticked one unticks it; clicking a new one when the cap is
	/// reached does nothing. With 2 correct answers and A and B ticked, C cannot be ticked until A
	/// or B is cleared.
	/// </summary>
	public void OnAnswerClicked(UISequenceButton button)
	{
		if (_buttonsClicked.Contains(button))
		{
			_buttonsClicked.Remove(button);
			button.GetUnclicked();
		}
		else if (_buttonsClicked.Count < _numberOfCorrectAnswers)
		{
			_buttonsClicked.Add(button);
			button.GetClicked();
		}
		
		// OK is enabled only at the exact count, not below it.
		OkButton.interactable = _buttonsClicked.Count == _numberOfCorrectAnswers;
	}

	public void OnOkButtonClicked()
	{
		if(_buttonsClicked.Count != _numberOfCorrectAnswers)
		{
			Debug.LogError("Wrong number of answers selected");
		}

		// isActiveAndEnabled is false whenever Initialize hid the panel, so items are applied only
		// on a worker's first question, and before the answer result is reported.
		if(BonusSelectionPanel.isActiveAndEnabled)
		{
			List<ItemSpec> itemsSelected = BonusSelectionPanel.GetItemsSelected();
			_worker.SetBonusesByItems(itemsSelected);
			GameManager.Instance.OnItemsUsed(itemsSelected);
		}

		// One wrong selected answer fails the whole question. The return keeps GameManager from
		// hearing a second result.
		foreach(UISequenceButton button in _buttonsClicked)
		{
			if(!button.IsCorrectAnswer)
			{
				GameManager.Instance.OnAnswerClicked(_worker, _stage,false,_isDisposeQuestion);
				return;
			}
		}
		GameManager.Instance.OnAnswerClicked(_worker, _stage, true, _isDisposeQuestion);
	}

	/// <summary>
	/// Opens the full-size viewer with the question icon's current sprite.
	/// </summary>
	public void OnIconClicked()
	{
		UIManager.Instance.ShowImageViewerPanel(QuestionIcon.sprite);
	}

	public void OnAnswerIconClicked(Sprite image)
	{
		UIManager.Instance.ShowImageViewerPanel(image);
	}
}

[System.Serializable]
public class ImageNames
{
	public string Name;
	public Sprite Image;
}
