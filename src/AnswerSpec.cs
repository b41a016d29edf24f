/// <summary>
/// One answer of a question. Icon is null for an answer without an image.
/// </summary>
public class AnswerSpec
{
	public string Text;
	public string Icon;
	public bool IsCorrectAnswer;
}
