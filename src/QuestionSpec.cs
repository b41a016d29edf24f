using System.Collections.Generic;

/// <summary>
/// One question in one language, as the question panel shows it. IconName is "none" for a
/// question without an image.
/// </summary>
public class QuestionSpec
{
	public string Question;
	public string IconName;
	public List<AnswerSpec> Answers;
	public int NumberOfCorrectAnswers;
}
