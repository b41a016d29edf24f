/*
 * Collects waste of the single material named in Type from workers who arrive after servicing a
 * car. Each arriving worker gets a new list of the steps for its section and walks it through its
 * own action and cooldown UIs. A click moves or animates the worker and starts a cooldown, a later
 * click shows a question, and ContinueDispose resumes after the answer. When the steps run out,
 * the waste is stored up to Capacity and the worker is released. The collect button follows a
 * world point every frame and is clickable only when the area is full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisposeArea : MonoBehaviour, IWorkerHandler, IActionUiController, ICooldownUiController
{
    public GameObject CollectMaterialsButton;

    public CarMaintenance Type;
    public int Capacity;
    public Image CapacityImage;
    public GameObject CollectMaterialsImage;
    /// <summary>
    /// These are the spots where workers stand. RandomDisposePositionAvailability holds one flag
    /// per entry, in the same order.
    /// </summary>
    public List<Transform> RandomDisposePositions;
    public Transform ButtonCollectMaterialsPosition;
    public List<MaintenanceTypeToSteps> TypeToSteps;

    private Vector3 _worldPosition;
    [HideInInspector]
    public List<bool> RandomDisposePositionAvailability = new List<bool>();
    /// <summary>
    /// Holds only materials equal to Type. Its count against Capacity drives the fill image and the
    /// collect button.
    /// </summary>
    private List<DisposedMaterialSpec> _disposedMaterials = new List<DisposedMaterialSpec>();
    /// <summary>
    /// Workers in progress here. The click and cooldown callbacks look them up by Name, taking the
    /// first match.
    /// </summary>
    private List<Worker> _currentWorkers = new List<Worker>();
    /// <summary>
    /// Holds one action UI per worker name, taken from UIManager on the first arrival and reused
    /// afterwards. Workers with equal names share one entry.
    /// </summary>
    private Dictionary<string, UIActionScreenSpace> _workerToActionUI = new Dictionary<string, UIActionScreenSpace>();

    /// <summary>
    /// Static, so every DisposeArea instance shares one cooldown UI per worker name.
    /// </summary>
    public static Dictionary<string, UICooldown> WorkerToCooldownUI = new Dictionary<string, UICooldown>();

    private void Awake()
    {
        // The button stays hidden until the first call to UpdateCapacityImageAndShowCollectButton
        // activates it.
        CollectMaterialsButton.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        CapacityImage.fillAmount = 0;

        foreach (var item in RandomDisposePositions)
        {
            RandomDisposePositionAvailability.Add(true);
        }

        GameManager.Instance.AddDisposeArea(Type, this);
        DisplayInWorldPosition(ButtonCollectMaterialsPosition.position);
    }

    private void OnDestroy()
    {
        GameManager.Instance.RemoveDisposeArea(Type);
    }

    public void SetDisposedMaterials(List<DisposedMaterialSpec> materials)
    {
        // A fresh list replaces the old one, and input entries of other materials are dropped.
        _disposedMaterials = new List<DisposedMaterialSpec>();
        foreach (var item in materials)
        {
            if(item.Material == Type)
            {
                _disposedMaterials.Add(item);
            }
        }
        UpdateCapacityImageAndShowCollectButton();
    }

    private void UpdateCapacityImageAndShowCollectButton()
    {
        CollectMaterialsButton.SetActive(true);

        // Example: 3 stored with a Capacity of 5 gives a fill of 0.6.
        CapacityImage.fillAmount =
            (float)_disposedMaterials.Count / Capacity;
        // The button and its image are enabled only at or above Capacity.
        if (_disposedMaterials.Count >= Capacity)
        {
            CollectMaterialsButton.GetComponent<Button>().enabled = true;
            CollectMaterialsImage.gameObject.SetActive(true);
        }
        else
        {
            CollectMaterialsButton.GetComponent<Button>().enabled = false;
            CollectMaterialsImage.gameObject.SetActive(false);
        }
    }

    public void DisplayInWorldPosition(Vector3 worldPosition)
    {
        _worldPosition = worldPosition;
        // Each call starts one more coroutine instance, and every running instance writes the
        // button position.
        StartCoroutine("DisplayCollectButtonInPoint");
    }

    IEnumerator DisplayCollectButtonInPoint()
    {
        while (true)
        {
            CollectMaterialsButton.transform.position = Camera.main.WorldToScreenPoint(_worldPosition);
            // Yielding resumes on the next frame, so the button tracks the camera every frame.
            yield return 0;
        }
    }

    public List<DisposedMaterialSpec> GetDisposedMaterials()
    {
        return _disposedMaterials;
    }

    internal void OnWorkerArrival(Worker worker)
    {
        // A TypeToSteps entry for the worker's Section must exist. Its steps pass through
        // GetDuplicate into a new list, because ShouldMoveWorker is later changed on the worker's
        // own steps.
        var steps = TypeToSteps.Find(item => item.Type == worker.Section).Steps;
        var stepsForDisposeArea = new List<SequenceStep>();
        foreach (var step in steps)
        {
            stepsForDisposeArea.Add(step.GetDuplicate());
        }

        _currentWorkers.Add(worker);
        worker.SetSteps(stepsForDisposeArea);
        if (!_workerToActionUI.ContainsKey(worker.Name))
        {
            _workerToActionUI[worker.Name] = UIManager.Instance.GetActionUI();
        }
        var action = _workerToActionUI[worker.Name];
        action.Initialize(this, worker.Name);
        action.gameObject.SetActive(true);
        action.DisplayInWorldPosition(worker.transform.position);
    }

    public void OnActionUiClicked(string workerName)
    {
        Debug.Log(workerName);
        var worker = _currentWorkers.Find(item => item.Name.Equals(workerName));
        var currentStep = worker.GetCurrentStep();
        // The same two-click scheme applies to each step as in the service bay. Here the step and
        // its index live on the worker, so several workers can progress at once.
        if (currentStep.ShouldMoveWorker)
        {
            if (currentStep.WorkerPosition != null)
            {
                worker.GotoAndPlayAnimation(this, currentStep.WorkerPosition, currentStep.WorkerAnimation);
            }
            else
            {
                // With no target position the cooldown starts now; otherwise
                // WorkerArrivedToPosition starts it when the worker arrives.
                worker.PlayAnimation(currentStep.WorkerAnimation);
                if (!WorkerToCooldownUI.ContainsKey(worker.Name))
                {
                    WorkerToCooldownUI[worker.Name] = UIManager.Instance.GetCooldownUI();
                }
                var cooldown = WorkerToCooldownUI[worker.Name];
                float cooldownDuration = currentStep.CooldownDuration;
                Debug.LogWarning("cooldown is " + cooldownDuration);
                cooldownDuration *= worker.GetTimeMultiplier();
                Debug.LogWarning("time after bonus is " + cooldownDuration);
                cooldown.SetController(this, cooldownDuration, workerName);
                cooldown.gameObject.SetActive(true);
                cooldown.DisplayInWorldPosition(worker.transform.position);
                cooldown.StartCountdown();
            }
            _workerToActionUI[worker.Name].gameObject.SetActive(false);
            currentStep.ShouldMoveWorker = false;
        }
        else
        {
            _workerToActionUI[worker.Name].gameObject.SetActive(false);
            float percentageOfAnswers = worker.AllAnswersPercentage();

            GameManager.Instance.DisplayDisposeQuestion(worker, currentStep.QuestionType, currentStep.Stage, percentageOfAnswers);
            // The worker's step advances before the answer arrives, so ContinueDispose checks
            // HasMoreSteps against the next step.
            worker.IncreaseStep();
        }
    }

    public void WorkerArrivedToPosition(Worker worker)
    {
        if (!WorkerToCooldownUI.ContainsKey(worker.Name))
        {
            WorkerToCooldownUI[worker.Name] = UIManager.Instance.GetCooldownUI();
        }
        var cooldown = WorkerToCooldownUI[worker.Name];
        float cooldownDuration = worker.GetCurrentStep().CooldownDuration;
        Debug.LogWarning("cooldown is " + cooldownDuration);
        cooldownDuration *= worker.GetTimeMultiplier();
        Debug.LogWarning("time after bonus is " + cooldownDuration);
        cooldown.SetController(this, cooldownDuration, worker.Name);
        cooldown.gameObject.SetActive(true);
        // When started from here the cooldown sits at the step's UI anchor; when started from
        // OnActionUiClicked it sits at the worker's position.
        cooldown.DisplayInWorldPosition(worker.GetCurrentStep().ActiveUiPosition.position);
        cooldown.StartCountdown();
    }

    public void OnCooldownCompleted(string workerName)
    {
        var worker = _currentWorkers.Find(item => item.Name.Equals(workerName));
        worker.StopAnimation();
        // The step's flag is now false, so the next click shows the question.
        WorkerToCooldownUI[workerName].gameObject.SetActive(false);
        var action = _workerToActionUI[workerName];
        action.Initialize(this, workerName);
        action.gameObject.SetActive(true);
        action.DisplayInWorldPosition(worker.transform.position);
    }

    internal void FreeDisposePosition(int index)
    {
        RandomDisposePositionAvailability[index] = true;
    }

    /// <summary>
    /// Returns the first free index and marks it taken, or -1 when every spot is taken.
    /// FreeDisposePosition hands a spot back.
    /// </summary>
    internal int GetFreeDisposePositionIndex()
    {
        for (int i = 0; i < RandomDisposePositions.Count; i++)
        {
            if (RandomDisposePositionAvailability[i])
            {
                RandomDisposePositionAvailability[i] = false;
                return i;
            }
        }
        return -1;
    }

    internal void ContinueDispose(Worker worker, bool playerAnsweredCorrectly)
    {
        worker.SetProgress(playerAnsweredCorrectly);

        if (!worker.HasMoreSteps())
        {
            OnDisposeCompleted(worker);
            return;
        }
        // The cooldown UI for the worker's next step is created now if it does not exist yet.
        if (!WorkerToCooldownUI.ContainsKey(worker.Name))
        {
            WorkerToCooldownUI[worker.Name] = UIManager.Instance.GetCooldownUI();
        }
        // The next step waits for a click on the worker's action UI.
        var action = _workerToActionUI[worker.Name];
        action.Initialize(this, worker.Name);
        action.gameObject.SetActive(true);
        action.DisplayInWorldPosition(worker.transform.position);
    }

    internal void OnDisposeCompleted(Worker worker)
    {
        Debug.Log("Dispose Completed");

        GameManager.Instance.OnDisposeCompleted(worker);
        _workerToActionUI[worker.Name].gameObject.SetActive(false);

        // Example: with a Capacity of 5, 3 stored and 4 WasteProduced, two items are added. The
        // third iteration finds 5 == Capacity, reports the area full and stops. Waste that fits
        // exactly triggers no full report.
        if (_disposedMaterials.Count < Capacity)
        {
            for (int i = 0; i < worker.TaskProgress.WasteProduced; i++)
            {
                if (_disposedMaterials.Count == Capacity)
                {
                    GameManager.Instance.OnDisposeAreaFull(worker);
                    break;
                }
                DisposedMaterialSpec spec = new DisposedMaterialSpec();
                spec.Material = worker.Section;
                _disposedMaterials.Add(spec);
            }
            UpdateCapacityImageAndShowCollectButton();
        }
        else
        {
            // The area is already full, so none of this worker's waste is stored.
            GameManager.Instance.OnDisposeAreaFull(worker);
        }
        Debug.Log("Dispose area filled : " + _disposedMaterials.Count + "/" + Capacity);
        worker.GoToRandomPosition();
        // The worker's action UI stays in _workerToActionUI and is reused on its next visit.
        _currentWorkers.Remove(worker);
    }

    internal void ClearDisposedMaterials()
    {
        // SetDisposedMaterials empties the list, which also resets the fill to 0 and disables the
        // button.
        SetDisposedMaterials(new List<DisposedMaterialSpec>());
    }
}
