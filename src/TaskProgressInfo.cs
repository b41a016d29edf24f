/// <summary>
/// Progress of a worker's current task, from the department's first question to the end of its
/// dispose steps. The worker replaces it with a new one when the task ends.
/// </summary>
public class TaskProgressInfo
{
    public int WasteProduced;
    public int QuestionsAnswered;
    public int QuestionsAnsweredCorrectly;

    private Worker _worker;

    public TaskProgressInfo(int wasteProduced, int questionsAnswered, int questionsAnsweredCorrectly, Worker worker)
    {
        WasteProduced = wasteProduced;
        QuestionsAnswered = questionsAnswered;
        QuestionsAnsweredCorrectly = questionsAnsweredCorrectly;
        _worker = worker;
    }

    /// <summary>
    /// Correct answers over answered ones, from 0 to 1. For example, 3 correct of 4 gives 0.75.
    /// </summary>
    public float CorrectAnswersPercentage()
    {
        return (float)QuestionsAnsweredCorrectly / QuestionsAnswered;
    }

    /// <summary>
    /// Answered questions over all questions of the task, from 0 to 1: one per step of the
    /// worker's department and one per dispose step of its section (the steps DisposeAreaALL
    /// runs). For example, Oil has 2 and 1, so after 2 answers it gives 2/3. The gas pump asks no
    /// questions and never calls this.
    /// </summary>
    public float AllAnswersPercentage()
    {
        int departmentQuestions = GameManager.Instance.MaintenaceTypeToDepartment[_worker.Section].Steps.Count;
        int disposeQuestions = GameManager.Instance.MaintenanceTypeToDisposeArea[_worker.Section].TypeToSteps[0].Steps.Count;
        return (float)QuestionsAnswered / (departmentQuestions + disposeQuestions);
    }
}
