using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the questions asked at each maintenance stage, in the current language. They come from
/// Resources/Questions, a JSON file where every question holds its texts in all languages, so
/// the answers and their correct flags are the same in each language.
/// </summary>
public class QuestionsManager : MonoBehaviour
{
	private const string QuestionsResourceName = "Questions";
	private const string NoIcon = "none";

	[Serializable]
	private class QuestionsData
	{
		public List<QuestionData> Questions;
	}

	/// <summary>
	/// Question and each answer's Text hold one entry per Language value, in the enum's order.
	/// </summary>
	[Serializable]
	private class QuestionData
	{
		public string Stage;
		public string IconName;
		public List<string> Question;
		public List<AnswerData> Answers;
	}

	[Serializable]
	private class AnswerData
	{
		public bool Correct;
		public string Icon;
		public List<string> Text;
	}

	private static QuestionsManager _instance;

	// Kept static because GameManager may set it before this object wakes up.
	private static Language _language = Language.English;

	private static Dictionary<MaintenanceStage, List<QuestionData>> _stageToQuestions;

	public static QuestionsManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogError("Duplicate QuestionsManager Instance");
			return;
		}
		_instance = this;
		LoadQuestions();
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// An index outside the Language enum falls back to English.
	/// </summary>
	public static void SetLanguage(int lang)
	{
		if (!Enum.IsDefined(typeof(Language), lang))
		{
			lang = (int)Language.English;
		}
		_language = (Language)lang;
	}

	/// <summary>
	/// One of the stage's questions, picked at random, in the current language; null when the
	/// stage has none.
	/// </summary>
	public QuestionSpec GetRandomStandardQuestion(CarMaintenance section, MaintenanceStage stage)
	{
		LoadQuestions();
		List<QuestionData> questions;
		if (!_stageToQuestions.TryGetValue(stage, out questions) || questions.Count == 0)
		{
			Debug.LogError("No question for " + section + " : " + stage);
			return null;
		}
		QuestionData question = questions[UnityEngine.Random.Range(0, questions.Count)];
		return ToQuestionSpec(question, (int)_language);
	}

	private static QuestionSpec ToQuestionSpec(QuestionData data, int lang)
	{
		QuestionSpec spec = new QuestionSpec();
		spec.Question = GetText(data.Question, lang);
		spec.IconName = string.IsNullOrEmpty(data.IconName) ? NoIcon : data.IconName;
		spec.Answers = new List<AnswerSpec>();
		spec.NumberOfCorrectAnswers = 0;
		if (data.Answers != null)
		{
			foreach (AnswerData answerData in data.Answers)
			{
				AnswerSpec answer = new AnswerSpec();
				answer.Text = GetText(answerData.Text, lang);
				// The question panel tests Icon != null, so an empty icon must become null.
				answer.Icon = string.IsNullOrEmpty(answerData.Icon) || answerData.Icon.Trim() == NoIcon ? null : answerData.Icon;
				answer.IsCorrectAnswer = answerData.Correct;
				if (answer.IsCorrectAnswer)
				{
					spec.NumberOfCorrectAnswers++;
				}
				spec.Answers.Add(answer);
			}
		}
		return spec;
	}

	/// <summary>
	/// A missing or empty translation falls back to English.
	/// </summary>
	private static string GetText(List<string> texts, int lang)
	{
		if (texts == null || texts.Count == 0)
		{
			return string.Empty;
		}
		if (lang < texts.Count && !string.IsNullOrEmpty(texts[lang]))
		{
			return texts[lang];
		}
		return texts[(int)Language.English];
	}

	private static void LoadQuestions()
	{
		if (_stageToQuestions != null)
		{
			return;
		}
		_stageToQuestions = new Dictionary<MaintenanceStage, List<QuestionData>>();
		TextAsset asset = Resources.Load<TextAsset>(QuestionsResourceName);
		if (asset == null)
		{
			Debug.LogError("Could not load the questions resource " + QuestionsResourceName);
			return;
		}
		QuestionsData data = JsonUtility.FromJson<QuestionsData>(asset.text);
		if (data == null || data.Questions == null)
		{
			Debug.LogError("The questions resource " + QuestionsResourceName + " holds no questions");
			return;
		}
		foreach (QuestionData question in data.Questions)
		{
			MaintenanceStage stage;
			if (string.IsNullOrEmpty(question.Stage) || !Enum.TryParse(question.Stage.Trim(), out stage))
			{
				Debug.LogWarning("Question for unknown stage " + question.Stage);
				continue;
			}
			List<QuestionData> questions;
			if (!_stageToQuestions.TryGetValue(stage, out questions))
			{
				questions = new List<QuestionData>();
				_stageToQuestions.Add(stage, questions);
			}
			questions.Add(question);
		}
	}
}
