/// <summary>
/// Saved reputation and question counters of one department. GameManager builds one per entry of
/// its reputation dictionaries, and the leaderboard profile shows them.
/// </summary>
[System.Serializable]
public class ReputationForDepartment
{
    public CarMaintenance Type;
    public int Reputation;
    public int QuestionsAnswered;
    public int QuestionsAnsweredCorrectly;

    public ReputationForDepartment(CarMaintenance type, int reputation, int questionsAnswered, int questionsAnsweredCorrectly)
    {
        Type = type;
        Reputation = reputation;
        QuestionsAnswered = questionsAnswered;
        QuestionsAnsweredCorrectly = questionsAnsweredCorrectly;
    }
}
