/*
 * Runs one car-service bay through its lifecycle. It registers with GameManager and shows an
 * unlock button until the bay is bought, then serves one car at a time. Each entry in Steps takes
 * two clicks on the shared action UI. The first click fetches a worker, moves or animates it and
 * starts a cooldown scaled by the worker's time multiplier. The click after the cooldown asks a
 * question and advances _currentStep, and ContinueMaintenance resumes after the answer. When all
 * steps are answered the car leaves and the worker carries 1 to 4 waste units off; gas pump bays
 * finish on the second click with no question.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Department : MonoBehaviour, IWorkerHandler, IActionUiController, ICooldownUiController
{
    public List<CarPath> PathIn;
    public List<CarPath> PathOut;
    public CarMaintenance Type;
    public bool Unlocked;
    public List<SequenceStep> Steps;
    public Sprite DepartmentIcon;

    /// <summary>
    /// These UI elements are taken from UIManager once in Start and reused for every car. The
    /// action and cooldown UIs serve only the current step.
    /// </summary>
    private UICooldown _activeCooldownUI;
    private UIActionScreenSpace _activeActionUI;
    private UIUnlockDepartmentSceenSpaceUI _unlockDepartmentUI;
    /// <summary>
    /// Non-null while a car is assigned, which makes IsAvailable return false. OnCarAssigned sets
    /// it and only MakeSectionAvailable clears it; OnServiceCompleted leaves it set while the car
    /// drives out.
    /// </summary>
    private Car _carInService;
    /// <summary>
    /// Index into Steps. When it equals Steps.Count, every step has been answered.
    /// </summary>
    private int _currentStep = 0;
    /// <summary>
    /// The same worker is kept for the whole car. It is taken on the first click and set back to
    /// null by OnServiceCompleted or by the gas pump branch.
    /// </summary>
    private Worker _worker;

    // Start is called before the first frame update
    void Start()
    {
        _activeCooldownUI = UIManager.Instance.GetCooldownUI();
        _activeActionUI = UIManager.Instance.GetActionUI();
        _unlockDepartmentUI = UIManager.Instance.GetUnlockDepartmentUI();
        GameManager.Instance.AddDepartment(Type, this);
        _unlockDepartmentUI.Initialize(this);
        _unlockDepartmentUI.SetIcon(DepartmentIcon);
        _unlockDepartmentUI.gameObject.SetActive(true);
        _unlockDepartmentUI.DisplayInWorldPosition(transform.position);
    }

    private void OnDestroy()
    {
        GameManager.Instance.RemoveDepartment(Type, this);
    }

    internal void SetUnlocked(bool unlockedState)
    {
        Unlocked = true;
        _unlockDepartmentUI.gameObject.SetActive(false);
    }

    public bool IsAvailable()
    {
        if (GameManager.Instance.UnlockedDepartments.Contains(Type) && _carInService == null)
        {
            return true;
        }
        return false;
    }

    public void OnCarAssigned(Car car)
    {
        _carInService = car;
    }

    public void OnCarArrival(Car car)
    {
        // Each car runs the full sequence again because the index and every step's
        // ShouldMoveWorker flag are reset here. The flags are cleared as steps start, so without
        // this reset a second car would skip the worker-moving phase of every step.
        _currentStep = 0;

        foreach (var step in Steps)
        {
            step.ShouldMoveWorker = true;
        }

        // The worker name is null because the bay drives a single action UI.
        _activeActionUI.Initialize(this, null);
        _activeActionUI.gameObject.SetActive(true);
        _activeActionUI.DisplayInWorldPosition(Steps[_currentStep].ActiveUiPosition.position);
    }

    public void OnActionUiClicked(string workerName)
    {
        var step = Steps[_currentStep];
        Debug.Log("current step is " + _currentStep);
        // A true ShouldMoveWorker marks the first click on a step: assign and move the worker and
        // start the cooldown. False marks the click after the cooldown, which asks the question.
        if(step.ShouldMoveWorker)
        {
            Debug.Log("step.ShouldMoveWorker");
            if(step.WorkerPosition != null)
            {
                Debug.Log("step.WorkerPosition != null");
                if(_worker == null)
                {
                    // With no free worker the click is refused and the action UI stays shown, so
                    // the player can click again later.
                    if (!StaffManager.Instance.HasFreeWorkers())
                    {
                        UIManager.Instance.ShowSmallMessageAndHideAfterTime(
                            LanguageManager.GetTextInCurrentLanguage("NoFreeWorkerTitle"),
                            LanguageManager.GetTextInCurrentLanguage("NoFreeWorkerMessage"), 6);
                        Debug.Log("No free workers");
                        return;
                    }
                    _worker = StaffManager.Instance.GetFreeWorker();
                }

                // Passing this as the handler lets the worker report back, and the cooldown then
                // starts from WorkerArrivedToPosition.
                _worker.GotoAndPlayAnimation(this, step.WorkerPosition, step.WorkerAnimation);
                _worker.Section = Type;
            }
            else
            {
                // No target position means the worker already held from an earlier step works
                // where it stands, so the cooldown starts at once.
                Debug.Log("step.WorkerPosition == null");
                _worker.Section = Type;
                _worker.PlayAnimation(step.WorkerAnimation);
                WorkerArrivedToPosition(_worker);
            }
            _carInService.OnServiced();
            _activeActionUI.gameObject.SetActive(false);
            step.ShouldMoveWorker = false;
        }
        else
        {
            _activeActionUI.gameObject.SetActive(false);
            // A gas pump ends its service here with no question and no waste trip: the car leaves
            // and the worker walks to a random spot.
            if (Type == CarMaintenance.GasPump)
            {
                GameManager.Instance.OnGasFilled();
                Debug.Log("Gas filled");
                _carInService.MoveOutOfDepartmentWhenFree(true);
                _worker.GoToRandomPosition();
                _worker = null;
            }
            else
            {
                float percentageOfAnswers = _worker.AllAnswersPercentage();

                GameManager.Instance.DisplayDepartmentQuestion(_worker, step.QuestionType, step.Stage, percentageOfAnswers);
                // The index advances before the answer comes back, so ContinueMaintenance compares
                // the next index with Steps.Count. For example, with 3 steps, answering step index
                // 2 leaves _currentStep at 3 and completes the service.
                _currentStep++;
            }
        }
    }

    public void WorkerArrivedToPosition(Worker worker)
    {
        // Example: a 10-second step and a multiplier of 0.8 give an 8-second cooldown.
        float cooldownDuration = Steps[_currentStep].CooldownDuration;
        Debug.LogWarning("cooldown is " + cooldownDuration);
        cooldownDuration *= worker.GetTimeMultiplier();
        Debug.LogWarning("time after bonus is " + cooldownDuration);
        _activeCooldownUI.SetController(this, cooldownDuration, null);
        _activeCooldownUI.gameObject.SetActive(true);
        _activeCooldownUI.DisplayInWorldPosition(Steps[_currentStep].ActiveUiPosition.position);
        _activeCooldownUI.StartCountdown();
    }

    public void OnCooldownCompleted(string workerName)
    {
        _worker.StopAnimation();
        _activeCooldownUI.gameObject.SetActive(false);
        // ShouldMoveWorker is now false, so the next click on this UI goes to the question branch
        // of the same step.
        _activeActionUI.Initialize(this, null);
        _activeActionUI.gameObject.SetActive(true);
        _activeActionUI.DisplayInWorldPosition(Steps[_currentStep].ActiveUiPosition.position);
    }

    public void ContinueMaintenance(CarMaintenance section, bool playerAnsweredCorrectly)
    {
        Debug.Log("ContinueMaintenance");
        _worker.SetProgress(playerAnsweredCorrectly);

        if (Steps.Count == _currentStep)
        {
            OnServiceCompleted();
            return;
        }

        // The next step starts without a click because OnCarArrival set its ShouldMoveWorker flag
        // back to true.
        OnActionUiClicked(null);
        _carInService.ReadyToExitGarage = false;
    }

    public void OnServiceCompleted()
    {
        Debug.Log("Service Completed");
        _activeActionUI.gameObject.SetActive(false);
        _carInService.MoveOutOfDepartmentWhenFree(true);
        _carInService.ReadyToExitGarage = true;
        // Unity's int Range excludes the upper bound, so the waste is 1 to 4.
        int wasteProduced = UnityEngine.Random.Range(1, 5);
        // The worker leaves for disposal with the waste count. Clearing _worker makes the next car
        // fetch a new free worker.
        _worker.GotoDisposeArea(wasteProduced);
        _worker = null;
    }

    internal void CarIsLeaving(Car car, CarMaintenance section)
    {
        _activeActionUI.gameObject.SetActive(false);
    }

    internal void MakeSectionAvailable(CarMaintenance section)
    {
        // Only this call frees the bay for IsAvailable.
        _carInService = null;
    }

    internal void OnUnlockDepartmentClicked()
    {
        // The cost comes from GameManager each time. Confirming runs OnUnlock and cancelling runs
        // OnUnlockCanceled.
        if (GameManager.Instance.GetPlayerWealth() >= GetNextDepartmentUnlockCost())
        {
            UIManager.Instance.ShowMessageWithTwoButtons(
                LanguageManager.GetTextInCurrentLanguage("UnlockDepartmentTitle"),
                LanguageManager.GetTextInCurrentLanguage("UnlockQuestion") + GetNextDepartmentUnlockCost(),
                LanguageManager.GetTextInCurrentLanguage("Yes"),
                LanguageManager.GetTextInCurrentLanguage("No"),
                new Action(OnUnlock), new Action(OnUnlockCanceled), false);
        }
        else
        {
            UIManager.Instance.ShowSmallMessageAndHideAfterTime(
                LanguageManager.GetTextInCurrentLanguage("UnlockDepartmentTitle"),
                LanguageManager.GetTextInCurrentLanguage("UnlockFailed") + GetNextDepartmentUnlockCost(), 5);
            // Interactions are re-enabled here only on the failure path.
            UIManager.Instance.EnableInteractions();
        }
    }

    private int GetNextDepartmentUnlockCost()
    {
        return GameManager.Instance.GetNextDepartmentUnlockCost();
    }

    private void OnUnlock()
    {
        Debug.Log("Unlocked " + Type);
        _unlockDepartmentUI.gameObject.SetActive(false);
        // OnUnlock hides the unlock button and leaves the rest of the unlock to
        // GameManager.OnDepartmentUnlocked.
        GameManager.Instance.OnDepartmentUnlocked(Type);
    }

    private void OnUnlockCanceled()
    {
        Debug.Log("Unlock canceled");
    }
}
