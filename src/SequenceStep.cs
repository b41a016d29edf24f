using System;
using UnityEngine;

/// <summary>
/// One step of a department's or a dispose area's work, set in the inspector: where the worker
/// goes and what it plays, how long the work takes, and which question follows it.
/// </summary>
[Serializable]
public class SequenceStep
{
    public MaintenanceStage Stage;
    public QuestionType QuestionType;
    /// <summary>
    /// Where the worker walks for this step. Null keeps the worker where it stands.
    /// </summary>
    public Transform WorkerPosition;
    public string WorkerAnimation;
    /// <summary>
    /// World point the step's action and cooldown UIs are shown over.
    /// </summary>
    public Transform ActiveUiPosition;
    public float CooldownDuration;

    /// <summary>
    /// Runtime state: true until the step's first action click sends the worker to work; the next
    /// click asks the question. The owner sets it back to true before the steps run again.
    /// </summary>
    [HideInInspector]
    public bool ShouldMoveWorker;

    /// <summary>
    /// A copy with the same settings, so each worker changes ShouldMoveWorker on its own steps.
    /// The Transforms are shared, not copied.
    /// </summary>
    public SequenceStep GetDuplicate()
    {
        return (SequenceStep)MemberwiseClone();
    }
}
