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

	public static void SetLanguage(int lang)
	{
		_language = (Language)lang;
	}

	/// <summary>
	/// One of the stage's questions, picked at random, in the current language.
	/// </summary>
	public QuestionSpec GetRandomStandardQuestion(CarMaintenance section, MaintenanceStage stage)
	{
		LoadQuestions();
		List<QuestionData> questions = _stageToQuestions[stage];
		QuestionData question = questions[UnityEngine.Random.Range(0, questions.Count)];
		return ToQuestionSpec(question, (int)_language);
	}

	private static QuestionSpec ToQuestionSpec(QuestionData data, int lang)
	{
		QuestionSpec spec = new QuestionSpec();
		spec.Question = data.Question[lang];
		spec.IconName = data.IconName;
		spec.Answers = new List<AnswerSpec>();
		foreach (AnswerData answerData in data.Answers)
		{
			AnswerSpec answer = new AnswerSpec();
			answer.Text = answerData.Text[lang];
			// The question panel tests Icon != null, so an answer without an icon gets null.
			answer.Icon = string.IsNullOrEmpty(answerData.Icon) ? null : answerData.Icon;
			answer.IsCorrectAnswer = answerData.Correct;
			if (answer.IsCorrectAnswer)
			{
				spec.NumberOfCorrectAnswers++;
			}
			spec.Answers.Add(answer);
		}
		return spec;
	}

	private static void LoadQuestions()
	{
		if (_stageToQuestions != null)
		{
			return;
		}
		_stageToQuestions = new Dictionary<MaintenanceStage, List<QuestionData>>();
		QuestionsData data = JsonUtility.FromJson<QuestionsData>(Resources.Load<TextAsset>(QuestionsResourceName).text);
		foreach (QuestionData question in data.Questions)
		{
			MaintenanceStage stage = (MaintenanceStage)Enum.Parse(typeof(MaintenanceStage), question.Stage);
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
