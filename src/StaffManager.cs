/*
 * Keeps the scene's list of Worker instances. It spawns workers from a prefab as children of its
 * own transform, either from saved WorkerSpec data or as new hires, and answers lookups by name,
 * free-worker requests and health changes. A coroutine started by BeginIncreasingHealth raises
 * every worker's health every 120 seconds. Each batch health change is reported to GameManager.
 * Hiring goes through a confirm dialog whose price grows with the number of workers already held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaffManager : MonoBehaviour
{
    public Worker WorkerPrefab;
    public int WorkersHealthChangeAmount = 10;
    public int BaseWorkerCost = 100;

    /// <summary>
    /// Set by the first Awake; a later instance logs an error and does not replace it.
    /// </summary>
    private static StaffManager _instance;
    private List<Worker> _allWorkers=new List<Worker>();

    /// <summary>
    /// CreateWorker picks the name at the index equal to the current worker count, so the first
    /// hire with no workers takes index 0.
    /// </summary>
    private List<string> _workerNames=new List<string>(){"Jack","Bill","Mark","Sam"};

    public static StaffManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance)
        {
            Debug.LogError("Duplicate UIManager Instance");
            return;
        }
        _instance = this;
    }

    /// <summary>
    /// Rebuilds workers from saved specs and appends them to the list without clearing it. Each
    /// copy keeps its world position when parented and is activated before Initialize.
    /// </summary>
    internal void SetWorkers(List<WorkerSpec> workers)
    {
        foreach (WorkerSpec worker in workers)
        {
            Worker newWorker = Instantiate(WorkerPrefab);
            newWorker.transform.SetParent(transform, true);
            newWorker.gameObject.SetActive(true);
            newWorker.Initialize(worker);
            _allWorkers.Add(newWorker);
        }
    }

    /// <summary>
    /// Builds a new list of specs in worker order; it is empty when there are no workers.
    /// </summary>
    internal List<WorkerSpec> GetWorkersSpecs()
    {
        List<WorkerSpec> workers=new List<WorkerSpec>();
        foreach (Worker worker in _allWorkers)
        {
            workers.Add(worker.GetSpec());
        }
        return workers;
    }

    internal void BeginIncreasingHealth()
    {
        StartCoroutine(IncreaseWorkersHealthRegularly());
    }

    /// <summary>
    /// The first raise comes 120 seconds after BeginIncreasingHealth. GameManager is notified once
    /// per round, after every worker has changed.
    /// </summary>
    IEnumerator IncreaseWorkersHealthRegularly()
    {
        while (true)
        {
            yield return new WaitForSeconds(120);

            foreach (Worker worker in _allWorkers)
            {
                worker.IncreaseHealthAndSaveData(WorkersHealthChangeAmount);
            }

            Debug.Log("health increasing");
            GameManager.Instance.OnWorkerHealthChanged();
        }
    }

    /// <summary>
    /// Returns the spec of the first worker whose name matches exactly, using case-sensitive
    /// Equals, or null when none matches.
    /// </summary>
    internal WorkerSpec GetWorkerSpec(string workerName)
    {
        foreach (Worker worker in _allWorkers)
        {
            if (worker.Name.Equals(workerName))
                return worker.GetSpec();
        }
        return null;
    }

    internal void HighlightWorker(string workerName)
    {
        foreach (Worker worker in _allWorkers)
        {
            if (worker.Name.Equals(workerName))
            {
                worker.Highlight();
                return;
            }
        }
    }

    internal void UnhighlightAllWorkers()
    {
        foreach (Worker worker in _allWorkers)
        {
            worker.Unhighlight();
        }
    }


    /// <summary>
    /// Wealth is checked against the next cost before asking. With enough money a Yes/No dialog
    /// shows the price. Otherwise a message hides after 5 and interactions are re-enabled here,
    /// because the buy button disabled them.
    /// </summary>
    internal void OnBuyWorkerClicked()
    {    
        if (GameManager.Instance.GetPlayerWealth() >= GetNextWorkerCost())
        {
            UIManager.Instance.ShowMessageWithTwoButtons(
                LanguageManager.GetTextInCurrentLanguage("HireWorkerTitle"),
                LanguageManager.GetTextInCurrentLanguage("AreYouSureHireWorker") + " " + GetNextWorkerCost(),
                LanguageManager.GetTextInCurrentLanguage("Yes"),
                LanguageManager.GetTextInCurrentLanguage("No"),
                OnWorkerHired, OnCancelWorkerHire, false);
        }
        else
        {
            UIManager.Instance.ShowSmallMessageAndHideAfterTime(
                LanguageManager.GetTextInCurrentLanguage("HireWorkerTitle"),
                LanguageManager.GetTextInCurrentLanguage("NotEnoughMoneyToHireWorker") + " " + GetNextWorkerCost(), 5);
            UIManager.Instance.EnableInteractions();
        }
    }

    private void OnCancelWorkerHire()
    {
        
    }

    /// <summary>
    /// CreateWorker runs first, so the count has already grown by one and GetPreviousWorkerCost
    /// returns the price the dialog showed. Example: 2 workers and BaseWorkerCost 100 show 200; a
    /// third is added and (3-1)*100 = 200 is charged.
    /// </summary>
    private void OnWorkerHired()
    {        
        CreateWorker();
        GameManager.Instance.OnWorkerBought(GetPreviousWorkerCost());
    }

    

    /// <summary>
    /// Price scales with head count: 0 workers costs 0, 3 workers cost 3 * BaseWorkerCost.
    /// </summary>
    private int GetNextWorkerCost()
    {
        return _allWorkers.Count * BaseWorkerCost;
    }

    private int GetPreviousWorkerCost()
    {
        return (_allWorkers.Count - 1) * BaseWorkerCost;
    }


    [ContextMenu("CreateWorker")]
    internal void CreateWorker()
    {
        // New hires start with expertise 0 and health 100.
        WorkerSpec workerSpec = new WorkerSpec();
        workerSpec.Expertise = 0;
        workerSpec.Health = 100;
        workerSpec.Name = _workerNames[_allWorkers.Count];
        
        Worker worker= Instantiate(WorkerPrefab);
        worker.transform.SetParent(transform, true);
        worker.gameObject.SetActive(true);
        worker.Initialize(workerSpec);
        _allWorkers.Add(worker);
    }

    /// <summary>
    /// A worker counts as free only if IsFree is set and health is above zero. This check claims
    /// nothing.
    /// </summary>
    internal bool HasFreeWorkers()
    {   
        foreach (Worker worker in _allWorkers)
        {
            if (worker.IsFree && worker.Health>0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike HasFreeWorkers, this claims the worker it finds by clearing IsFree. It returns null
    /// when every worker is busy or at zero health or below.
    /// </summary>
    internal Worker GetFreeWorker()
    {
        foreach (Worker worker in _allWorkers)
        {
            if (worker.IsFree && worker.Health>0)
            {
                worker.IsFree = false;
                return worker;
            }
        }
        return null;        
    }

    /// <summary>
    /// Each worker loses WorkersHealthChangeAmount. GameManager is told once afterward, even when
    /// the list is empty.
    /// </summary>
    internal void DecreaseAllWorkersHealth()
    {
        foreach (Worker worker in _allWorkers)
        {
            worker.ReduceHealthAndSaveData(WorkersHealthChangeAmount);
        }
        GameManager.Instance.OnWorkerHealthChanged();
    }

    /// <summary>
    /// Matches by name rather than by reference, so only the first worker with that name is hurt.
    /// GameManager is told only when a match is found.
    /// </summary>
    internal void DecreaseWorkerHealth(Worker workerAffected)
    {
        foreach (Worker worker in _allWorkers)
        {
            if (worker.Name.Equals(workerAffected.Name))
            {
                worker.ReduceHealthAndSaveData(WorkersHealthChangeAmount);
                GameManager.Instance.OnWorkerHealthChanged();
                return;
            }
        }      
    }

}
