/*
 * A shared dispose area that accepts waste of any material and runs the same per-worker step flow
 * as DisposeArea. It borrows the first step list from the type-specific area that GameManager
 * holds for the worker's section. After each answer it runs the next step at once, and it saves
 * game data when a worker finishes or a test material is added. Its collect button is interactable
 * as soon as anything is stored, and ClearDisposedMaterials returns what it removed. It does not
 * register itself with GameManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisposeAreaALL : MonoBehaviour, IWorkerHandler, IActionUiController, ICooldownUiController
{
    public GameObject CollectMaterialsButton;

    public int Capacity;
    public UnityEngine.UI.Image CapacityImage;
    public List<Transform> RandomDisposePositions;
    public Transform ButtonCollectMaterialsPosition;

    private Vector3 _worldPosition;
    [HideInInspector]
    public List<bool> RandomDisposePositionAvailability = new List<bool>();
    /// <summary>
    /// Holds materials of every type, unfiltered. Capacity limits only what OnDisposeCompleted
    /// adds.
    /// </summary>
    private List<DisposedMaterialSpec> _disposedMaterials = new List<DisposedMaterialSpec>();
    private List<Worker> _currentWorkers = new List<Worker>();
    private Dictionary<string, UIActionScreenSpace> _workerToActionUI = new Dictionary<string, UIActionScreenSpace>();

    /// <summary>
    /// Static and separate from DisposeArea.WorkerToCooldownUI, so each worker name maps to one
    /// cooldown UI across all DisposeAreaALL instances.
    /// </summary>
    public static Dictionary<string, UICooldown> WorkerToCooldownUI = new Dictionary<string, UICooldown>();

    // Start is called before the first frame update
    void Start()
    {
        // The button is not hidden here. Its interactable state is set by the fill check instead.
        CapacityImage.fillAmount = 0;

        foreach (var item in RandomDisposePositions)
        {
            RandomDisposePositionAvailability.Add(true);
        }

        DisplayInWorldPosition(ButtonCollectMaterialsPosition.position);
    }

    public void SetDisposedMaterials(List<DisposedMaterialSpec> materials)
    {
        _disposedMaterials = new List<DisposedMaterialSpec>();
        foreach (var item in materials)
        {
            // The given entries are copied into a new list, with no material filter.
            _disposedMaterials.Add(item);
        }
        UpdateCapacityImageAndShowCollectButton();
    }

    private void UpdateCapacityImageAndShowCollectButton()
    {
        CapacityImage.fillAmount =
            (float)_disposedMaterials.Count / Capacity;
        // The button is interactable with any stored material, not only when full. For example, 1
        // stored with a Capacity of 10 shows a fill of 0.1 and can be collected.
        if (_disposedMaterials.Count > 0)
            CollectMaterialsButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
        else
            CollectMaterialsButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
    }

    public void DisplayInWorldPosition(Vector3 worldPosition)
    {
        _worldPosition = worldPosition;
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
        // GameManager must hold a dispose area for the worker's Section with at least one
        // TypeToSteps entry. Only entry 0 is used, whatever its Type.
        var steps = GameManager.Instance.MaintenanceTypeToDisposeArea[worker.Section].TypeToSteps[0].Steps;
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
        // A true flag means the first click on the step: move or animate the worker and start the
        // cooldown. False means the question click.
        if (currentStep.ShouldMoveWorker)
        {
            if (currentStep.WorkerPosition != null)
            {
                worker.GotoAndPlayAnimation(this, currentStep.WorkerPosition, currentStep.WorkerAnimation);
            }
            else
            {
                // With no target position the cooldown starts now; otherwise
                // WorkerArrivedToPosition starts it on arrival.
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
            // The step advances before the answer, so ContinueDispose tests HasMoreSteps on the
            // following step.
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
        // The cooldown appears at the step's UI anchor here, but at the worker's position when
        // started from the click handler.
        cooldown.DisplayInWorldPosition(worker.GetCurrentStep().ActiveUiPosition.position);
        cooldown.StartCountdown();
    }

    public void OnCooldownCompleted(string workerName)
    {
        var worker = _currentWorkers.Find(item => item.Name.Equals(workerName));
        worker.StopAnimation();
        // The flag was cleared on the first click, so the next click on this UI asks the question.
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
    /// Returns the first free index and marks it taken, or -1 when all spots are taken.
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
            // On the last answer the waste is stored and game data is saved right away.
            GameManager.Instance.SaveData();
            return;
        }
        if (!WorkerToCooldownUI.ContainsKey(worker.Name))
        {
            WorkerToCooldownUI[worker.Name] = UIManager.Instance.GetCooldownUI();
        }
        // The next step runs at once through the click handler rather than waiting for a click.
        OnActionUiClicked(worker.Name);
    }

    /// <summary>
    /// An editor context-menu entry that adds one material by hand.
    /// </summary>
    [ContextMenu("AddMaterial")]
    public void AddMaterial()
    {
        DisposedMaterialSpec spec = new DisposedMaterialSpec();
        // System.Random.Next excludes the upper bound 3, so the material gets underlying value 0,
        // 1 or 2. Capacity is not checked here.
        spec.Material = (CarMaintenance)new System.Random().Next(0, 3);
        _disposedMaterials.Add(spec);
        UpdateCapacityImageAndShowCollectButton();
        GameManager.Instance.SaveData();
    }

    internal void OnDisposeCompleted(Worker worker)
    {
        Debug.Log("Dispose Completed");

        GameManager.Instance.OnDisposeCompleted(worker);
        _workerToActionUI[worker.Name].gameObject.SetActive(false);

        // Example: with a Capacity of 10, 8 stored and 4 WasteProduced, two items are added, then
        // the full report fires and the loop stops.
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
            GameManager.Instance.OnDisposeAreaFull(worker);
        }
        Debug.Log("Dispose area filled : " + _disposedMaterials.Count + "/" + Capacity);
        worker.GoToRandomPosition();
        // The worker's action UI entry stays in the map for reuse.
        _currentWorkers.Remove(worker);
    }

    internal List<DisposedMaterialSpec> ClearDisposedMaterials()
    {
        // The old list comes back intact because SetDisposedMaterials assigns a new list instead
        // of clearing this one.
        var clearedMaterials = _disposedMaterials;
        SetDisposedMaterials(new List<DisposedMaterialSpec>());
        return clearedMaterials;
    }
}
