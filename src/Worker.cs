/*
 * Moves one worker between an idle spot, a department station and the waste dispose area, and
 * keeps its stats, task progress and item bonuses. Every walk sets a NavMeshAgent destination and
 * runs Goto, which polls until arrival and then routes to the department handler, to the dispose
 * area or to idle. Idle and dispose spots are reserved by index through GameManager and released
 * on the next move away. Task progress and bonuses reset in Initialize and in GoToRandomPosition,
 * and walking needs Start to have cached the agent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Worker : MonoBehaviour {
	private const string WalkAnimation = "walking";
	private const string IdleAnimation = "idle";

	public float animSpeed = 1;

	public string Name;
	public int Health;
	public int Expertise;
	public bool IsFree = true;

	public Animation Animation;
	public CarMaintenance Section;
	public TaskProgressInfo TaskProgress;
	public List<Material> AllUniformMaterials;
	public SkinnedMeshRenderer UniformRenderer;
	private NavMeshAgent _agent;
	/// <summary>
	/// When set, arrival notifies this handler; when null, arrival goes to the dispose area or to
	/// idle.
	/// </summary>
	private IWorkerHandler _controllerDepartment;
	private string _animationToPlay;
	/// <summary>
	/// Reserved idle spot index, or -1 when none is held; the same rule holds for the dispose index
	/// below.
	/// </summary>
	private int _randomPositionIndex = -1;
	private int _disposePositionIndex = -1;
	private List<SequenceStep> _steps;
	private int _currentStep;
	private HashSet<ItemBonus> _activeBonuses;
	/// <summary>
	/// Factor per bonus kind, compounded by each item; the Reputation and Money getters also
	/// require the kind to be in _activeBonuses.
	/// </summary>
	private Dictionary<ItemBonus,float> _bonusToMultiplier;
	/// <summary>
	/// A worker's position in this list selects the uniform in AllUniformMaterials at the same
	/// index.
	/// </summary>
	private List<string> _workerNames = new List<string>() {"Jack","Bill","Mark","Sam"};


	void Start(){
		_agent = GetComponent<NavMeshAgent>();
	}
	public void Initialize(WorkerSpec spec){
		Name = spec.Name;
		Health = spec.Health;
		Expertise = spec.Expertise;

		_controllerDepartment = null;
		
		// spec.Name must be one of _workerNames; for example "Mark" is index 2 and takes the third
		// material.
		UniformRenderer.material = AllUniformMaterials[_workerNames.IndexOf(spec.Name)];

		// Reserves a free idle spot and places the worker there at once, without walking.
		_randomPositionIndex = GameManager.Instance.GetFreeWorkerPositionIndex();
		transform.position = GameManager.Instance.RandomWorkerPositions[_randomPositionIndex].position;
		TaskProgress = new TaskProgressInfo(0,0,0,this);
		InitializeBonusesDictionary();
	}

	internal WorkerSpec GetSpec(){
		WorkerSpec spec = new WorkerSpec();
		spec.Expertise = Expertise;
		spec.Health = Health;
		spec.Name = Name;
		return spec;
	}

	internal void Highlight(){
		Debug.Log("Implement highlight");
	}

	internal void Unhighlight(){
		Debug.Log("Implement unhighlight");
	}

	internal void GotoAndPlayAnimation(IWorkerHandler controller,Transform position, string animationToPlay){
		// Frees the idle spot first so another worker can take it while this one is away.
		if(_randomPositionIndex != -1){
			GameManager.Instance.FreeWorkerPosition(_randomPositionIndex);
			_randomPositionIndex = -1;
		}
		_controllerDepartment = controller;
		_animationToPlay = animationToPlay;
		MoveToPosition(position);
	}


	private void MoveToPosition(Transform position){
		_agent.SetDestination(position.position);
		StopAllCoroutines(); // ends a walk still in progress, so only one arrival fires
		StartCoroutine(Goto(position.rotation));
	}

	/// <summary>
	/// Plays the walk clip until the agent reports arrival, applies finalRotation when one is given
	/// (null keeps the agent's rotation), then calls OnArrivalToPositon.
	/// </summary>
	IEnumerator Goto(Quaternion? finalRotation){
		Animation[WalkAnimation].speed = animSpeed;
		Animation.Play(WalkAnimation);
		yield return 0; //wait a bit so dist and pathstatus checks dont give (possible) wrong info
		while (true){
			float dist = _agent.remainingDistance;
			
			// Arrival needs all four checks: a finite remaining distance (it reads infinity while
			// unknown), a complete path, under 0.1 units left, and the transform within 0.1 units
			// of the destination.
			if (System.Math.Abs(dist - Mathf.Infinity) > 0.1f && _agent.pathStatus == NavMeshPathStatus.PathComplete 
			    && dist < 0.1
			    && Vector3.Distance(transform.position,_agent.destination) < 0.1){
				Debug.Log("Arrived");
				break;
			}
			yield return 0;
		}
		if(finalRotation != null){
			transform.rotation = (Quaternion)finalRotation;
		}
		Animation.Stop(WalkAnimation);
		OnArrivalToPositon();
	}

	/// <summary>
	/// A department walk notifies the handler and then plays the requested clip; a walk to a
	/// reserved dispose spot notifies the dispose area; any other walk ends idle.
	/// </summary>
	private void OnArrivalToPositon(){
		if(_controllerDepartment != null){
			_controllerDepartment.WorkerArrivedToPosition(this);
			PlayAnimation(_animationToPlay);
		}else if(_disposePositionIndex != -1){
			GameManager.Instance.DisposeAreaALL.OnWorkerArrival(this);
			Animation.Play(IdleAnimation);
		}else{
			Animation.Play(IdleAnimation);
		}
	}

	internal void PlayAnimation(string animationToPlay){
		// Empty or whitespace-only names are skipped, and CrossFade looks up the trimmed name.
		if(string.IsNullOrEmpty(animationToPlay.Trim())){return;};
		Animation.CrossFade(animationToPlay.Trim());
	}

	internal void StopAnimation(){
		Animation.Stop(_animationToPlay);
		Animation.Play(IdleAnimation);
	}

	/// <summary>
	/// Restarts at step 0 and flags every step to move the worker; the flags are set on the passed
	/// step objects, so the caller sees them too.
	/// </summary>
	internal void SetSteps(List<SequenceStep> steps)
	{
		_steps = steps;
		_currentStep = 0;
		foreach(SequenceStep step in _steps){
			step.ShouldMoveWorker = true;
		}
	}

	/// <summary>
	/// Ends the current task: frees the dispose spot, clears the handler, resets progress and
	/// bonuses, then reserves an idle spot and walks to it.
	/// </summary>
	public void GoToRandomPosition(){
		IsFree = true;
		_controllerDepartment = null;
		if(_disposePositionIndex != -1){
			GameManager.Instance.DisposeAreaALL.FreeDisposePosition(_disposePositionIndex);
			_disposePositionIndex = -1;
		}

		TaskProgress = new TaskProgressInfo(0,0,0,this);
		InitializeBonusesDictionary();
		_randomPositionIndex = GameManager.Instance.GetFreeWorkerPositionIndex();
		_agent.SetDestination(GameManager.Instance.RandomWorkerPositions[_randomPositionIndex].position);
		StartCoroutine(Goto(null));
	}

	private void InitializeBonusesDictionary(){
		_activeBonuses = new HashSet<ItemBonus>();
		_bonusToMultiplier = new Dictionary<ItemBonus, float>();
		_bonusToMultiplier.Add(ItemBonus.Money,1);
		_bonusToMultiplier.Add(ItemBonus.Reputation,1);
		_bonusToMultiplier.Add(ItemBonus.Time,1);
		_bonusToMultiplier.Add(ItemBonus.Waste,1);
	}

	/// <summary>
	/// Scales waste by the Waste factor, truncating toward zero, with a minimum of 1: 5 at 0.5
	/// gives 2, and 1 at 0.5 gives 0, which is raised to 1.
	/// </summary>
	internal void GotoDisposeArea(int wasteProduced){
		int wasteAfterBonus = (int) (wasteProduced * _bonusToMultiplier[ItemBonus.Waste]);
		Debug.Log("waste multiplier is : " + _bonusToMultiplier[ItemBonus.Waste]);
		if(wasteAfterBonus < 1){
			wasteAfterBonus = 1;
		}
		Debug.LogWarning("waste produced = " + wasteProduced);
		Debug.LogWarning("waste after bonus is = " + wasteAfterBonus);
		TaskProgress.WasteProduced = wasteAfterBonus;
		// Clearing the handler sends this arrival to the dispose branch, which relies on the index
		// reserved next.
		_controllerDepartment = null;
		_disposePositionIndex = GameManager.Instance.DisposeAreaALL.GetFreeDisposePositionIndex();
		_agent.SetDestination(GameManager.Instance.DisposeAreaALL.RandomDisposePositions[_disposePositionIndex].position);
		StartCoroutine(Goto(null));
	}

	/// <summary>
	/// Valid only while HasMoreSteps is true.
	/// </summary>
	internal SequenceStep GetCurrentStep(){
		return _steps[_currentStep];
	}

	internal void IncreaseStep(){
		_currentStep++;
	}

	internal bool HasMoreSteps(){
		return _currentStep<_steps.Count;
	}

	internal void GainExpertiseAndSaveData(int expertiseGained){
		Expertise += expertiseGained;
		GameManager.Instance.SaveData();
	}

	/// <summary>
	/// Every answer raises the total, and only correct ones raise the correct count; three answers
	/// with two right give 2/3.
	/// </summary>
	internal void SetProgress(bool playerAnsweredCorrectly)
	{
		TaskProgress.QuestionsAnswered ++;
		TaskProgress.QuestionsAnsweredCorrectly += playerAnsweredCorrectly ? 1 : 0;
		Debug.LogWarning("Correct/Total : "+TaskProgress.QuestionsAnsweredCorrectly + "/" + TaskProgress.QuestionsAnswered);
	}

	internal float CorrectAnswersPercentage()
	{
		return TaskProgress.CorrectAnswersPercentage();
	}

	internal float AllAnswersPercentage()
	{
		return TaskProgress.AllAnswersPercentage();
	}

	/// <summary>
	/// Factors multiply per kind, so two Time items of 1.5 give 2.25; each item also marks its kind
	/// active.
	/// </summary>
	internal void SetBonusesByItems(List<ItemSpec> itemlist)
	{
		foreach(ItemSpec item in itemlist){
			_activeBonuses.Add(item.Bonus);
			_bonusToMultiplier[item.Bonus] *= item.BonusMultiplier;
		}
	}

	internal float GetReputationBonus()
	{
		if(_activeBonuses.Contains(ItemBonus.Reputation)){
			Debug.Log("Reputation bonus is : " + _bonusToMultiplier[ItemBonus.Reputation]);
			return _bonusToMultiplier[ItemBonus.Reputation];
		}
		return 1;
	}

	/// <summary>
	/// Adds 0.005 per expertise point to the Money factor: expertise 100 gives 1.5 without a Money
	/// item, and 1.7 with a single 1.2 item.
	/// </summary>
	internal float WealthBonus()
	{
		if(_activeBonuses.Contains(ItemBonus.Money)){
			Debug.Log("wealth bonus is : " + _bonusToMultiplier[ItemBonus.Money] + " " + Expertise/200f);
			return _bonusToMultiplier[ItemBonus.Money] + Expertise/200f;
		}
		Debug.Log("wealth bonus is : " + ( 1 + Expertise/200f));
		return 1 + Expertise/200f;
	}

	internal int ReputationDecreaseBonus()
	{
		if(_activeBonuses.Contains(ItemBonus.Reputation)){
			return 0;
		}
		return 1;
	}

	internal int WealthDecreaseBonus()
	{
		if(_activeBonuses.Contains(ItemBonus.Money)){
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Inverts the Time factor, so 2.25 yields about 0.444 and a neutral 1 stays 1.
	/// </summary>
	internal float GetTimeMultiplier()
	{
		Debug.Log("Time multiplier is  : " + 1/_bonusToMultiplier[ItemBonus.Time]);
		return 1/_bonusToMultiplier[ItemBonus.Time];
	}

	/// <summary>
	/// Caps health at 100 before saving; the reduce method below floors it at 0 instead.
	/// </summary>
	internal void IncreaseHealthAndSaveData(int changeAmount){
		Health += changeAmount;
		if(Health > 100){
			Health = 100;
		}
		GameManager.Instance.SaveData();
	}

	internal void ReduceHealthAndSaveData(int changeAmount)
	{
		Health -= changeAmount;
		if(Health < 0){
			Health = 0;
		}
		GameManager.Instance.SaveData();
	}
}

/// <summary>
/// Serializable snapshot of the three stored stats; GetSpec builds one and Initialize reads one
/// back.
/// </summary>
[System.Serializable]
public class WorkerSpec{
	[SerializeField]
	public string Name; //id
	
	[SerializeField]
	public int Health;
	
	[SerializeField]
	public int Expertise;
}
