/*
 * Moves one car object through a garage and gives it a body colour drawn from a pool that all cars
 * share. Initialize looks up the department for the car's maintenance type and follows that
 * department's PathIn segments. Consecutive segments are merged into the car's own CarPath and
 * driven by iTween, whose completion callback moves on to the next chunk. After arriving the car
 * waits to be serviced and, if OnServiced does not stop it, leaves along PathOut. Bumper colliders
 * pause and resume the current iTween move while obstacles block the direction of travel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Car : MonoBehaviour
{
    /* Status */
    [HideInInspector]
    public CarSpawner Controller;
    /// <summary>
    /// Set while the car is waiting at its department after arrival, and cleared again by
    /// OnServiced.
    /// </summary>
    public bool ReadyToExitGarage;

    /* Bumpers */
    public FrontBigBumpCollider FrontBigBumper;
    public FrontSmallBumpCollider FrontSmallBumper;
    public BackBigBumpCollider BackBigBumper;
    public BackSmallBumpCollider BackSmallBumper;

    /* Cosmetic */
    public MeshRenderer BodyRenderer;
    public List<Color> AvailableBodyColors;
    /// <summary>
    /// Static, so all Car instances share one pool. Each car takes one index at random and removes
    /// it, and the pool refills once it is empty, so every colour is used once per cycle.
    /// </summary>
    public static List<int> AvailableColorIndexes = new List<int>();
    public static System.Random RandomGenerator;

    /* #################### PRIVATE ##################### */
    /* Information */
    public float TimeToWaitBeforeLeave = 4;
    private CarPath _myPath;
    private CarMaintenance _maintenanceNeeded;
    public CarMaintenance MaintenanceNeeded
    {
        get { return _maintenanceNeeded; }
    }
    private Department _departmentResponsibleForService;
    private List<CarPath> _pathFollowing;
    /// <summary>
    /// Index of the first segment in _pathFollowing that is not yet in _myPath. It equals
    /// _pathFollowing.Count once every segment has been merged.
    /// </summary>
    private int _pathIndex;
    /// <summary>
    /// The movement this car is making, exposed through GetMovement. It is null while the car
    /// stands still at its department and after the final out chunk.
    /// </summary>
    private Restriction _carMovement;
    private bool _informedDepartmentOfLeaving;
    private bool _movingForward;
    /// <summary>
    /// Makes sure Controller.StartedMoving fires once per Initialize, however many spawn-point
    /// triggers the car passes.
    /// </summary>
    private bool _informedControllerOnMoving;

    void Awake()
    {
        // Only the first car to wake seeds the shared generator and fills the pool. The pool size
        // comes from that car's AvailableBodyColors count, so the list must not be empty.
        if (RandomGenerator == null)
        {
            RandomGenerator = new System.Random(System.DateTime.Now.Millisecond);
            for (var x = 0; x < AvailableBodyColors.Count; x++)
            {
                AvailableColorIndexes.Add(x);
            }
        }
        _myPath = GetComponent<CarPath>();
        // Example with 3 colours: the pool [0,1,2] draws 1 and becomes [0,2], then draws 2 and
        // becomes [0], then draws 0 and becomes empty, which triggers the refill to [0,1,2].
        var index = AvailableColorIndexes[RandomGenerator.Next(0, AvailableColorIndexes.Count)];
        AvailableColorIndexes.Remove(index);
        if (AvailableColorIndexes.Count == 0)
        {
            for (var x = 0; x < AvailableBodyColors.Count; x++)
            {
                AvailableColorIndexes.Add(x);
            }
        }
        BodyRenderer.material.color = AvailableBodyColors[index];
    }

    /// <summary>
    /// Must run before any movement, because it sets _pathFollowing and the responsible department
    /// that every later step reads. It starts the first inbound chunk with a safety check.
    /// </summary>
    public void Initialize(CarMaintenance section)
    {
        _informedControllerOnMoving = false;
        _maintenanceNeeded = section;
        _departmentResponsibleForService = GameManager.Instance.MaintenaceTypeToDepartment[_maintenanceNeeded];
        _pathFollowing = _departmentResponsibleForService.PathIn;
        EnterToPathFollowing(0);
    }

    public void MoveOnPathAndDestroy(CarPath path)
    {
        DoAnItweenMove(path, "DoDestroy");
    }

    void DoAnItweenMove(CarPath path, string doOnComplete)
    {
        // iTween calls the method named doOnComplete on this game object when the move ends, which
        // chains the next chunk or finishes the trip.
        iTween.MoveTo(gameObject, iTween.Hash("path", path.Path.ToArray(), "orienttopath", true, "lookahead", path.GetLookAheadValue(), "time", path.Duration, "easeType", path.EaseType, "oncomplete", doOnComplete, "oncompletetarget", gameObject));
        // If the big bumper facing the direction of travel already counts an obstacle, the new
        // move is paused at once. It then polls until that bumper is clear, because no new
        // trigger-enter event would arrive to pause it.
        if (_myPath.Direction == FollowPathDirection.Forward && FrontBigBumper.ObstaclesInWay > 0)
        {
            iTween.Pause(gameObject);
            StartCoroutine("StopUntilFreeToMoveForward");
        }
        else if (_myPath.Direction == FollowPathDirection.Backwards && BackBigBumper.ObstaclesInWay > 0)
        {
            iTween.Pause(gameObject);
            StartCoroutine("StopUntilFreeToMoveBackwards");
        }
    }

    /*############## ENTER ################# */
    public void EnterToPathFollowing(int index, bool shouldCheckBeforeMove = true)
    {
        // Reuses this car's CarPath as a buffer. AddPath takes direction, ease and duration from
        // the first segment, then appends later ones until direction or easing changes. Example:
        // Forward, Forward, Backwards merges segments 0 and 1 and leaves _pathIndex at 2.
        _myPath.Path.Clear();
        int i;
        for (i = index; i < _pathFollowing.Count; i++)
        {
            if (!_myPath.AddPath(_pathFollowing[i]))
            {
                break;
            }
        }
        _pathIndex = i;
        if (shouldCheckBeforeMove)
        {
            StartCoroutine("EnterWhenSafe", "FollowNextPathSegmentIn");
        }
        else
        {
            EnterWithoutCheck("FollowNextPathSegmentIn");
        }
    }

    /// <summary>
    /// Checks with the Controller once per second. The Restriction is set just before the move so
    /// that GetMovement reports it.
    /// </summary>
    IEnumerator EnterWhenSafe(string onComplete)
    {
        while (true)
        {
            if (Controller.IsSafeToMove(this, MaintenanceNeeded, MoveDirection.Entering))
            {
                _carMovement = new Restriction {MoveDirection = MoveDirection.Entering, Section = _maintenanceNeeded};
                DoAnItweenMove(_myPath, onComplete);
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    void EnterWithoutCheck(string onComplete)
    {
        _carMovement = new Restriction {MoveDirection = MoveDirection.Entering, Section = _maintenanceNeeded};
        DoAnItweenMove(_myPath, onComplete);
    }

    /*############# EXIT ################## */
    public void ExitToPathFollowing(int index, bool shouldCheckBeforeMove)
    {
        _myPath.Path.Clear();
        int i;
        for (i = index; i < _pathFollowing.Count; i++)
        {
            if (!_myPath.AddPath(_pathFollowing[i]))
            {
                break;
            }
        }
        _pathIndex = i;

        if (shouldCheckBeforeMove)
        {
            StartCoroutine("ExitWhenSafe", "FollowNextPathSegmentOut");
        }
        else
        {
            ExitWithoutCheck("FollowNextPathSegmentOut");
        }
    }

    IEnumerator ExitWhenSafe(string onComplete)
    {
        while (true)
        {
            if (Controller.IsSafeToMove(this, MaintenanceNeeded, MoveDirection.Exiting))
            {
                _carMovement = new Restriction {MoveDirection = MoveDirection.Exiting, Section = _maintenanceNeeded};
                DoAnItweenMove(_myPath, onComplete);
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    void ExitWithoutCheck(string onComplete)
    {
        _carMovement = new Restriction {MoveDirection = MoveDirection.Exiting, Section = _maintenanceNeeded};
        DoAnItweenMove(_myPath, onComplete);
    }


    /*############## OnComplete ################ */
    void FollowNextPathSegmentIn()
    {
        // While segments remain, the next chunk follows without a safety check, since only the
        // first chunk of the trip waits. Otherwise the car has arrived: its movement is cleared,
        // the department is told, and the wait timer starts.
        if (_pathIndex < _pathFollowing.Count)
        {
            EnterToPathFollowing(_pathIndex, false);
        }
        else
        {
            _carMovement = null;
            _departmentResponsibleForService.OnCarArrival(this);
            StartCoroutine("WaitAndLeaveIfNotServiced");
        }
    }

    /// <summary>
    /// Started by name, so OnServiced can stop it with StopCoroutine by name. If the car is not
    /// serviced within TimeToWaitBeforeLeave seconds (default 4), it waits until it is safe to exit
    /// and then leaves.
    /// </summary>
    IEnumerator WaitAndLeaveIfNotServiced()
    {
        ReadyToExitGarage = true;
        yield return new WaitForSeconds(TimeToWaitBeforeLeave);
        while (true)
        {
            if (Controller.IsSafeToMove(this, MaintenanceNeeded, MoveDirection.Exiting))
            {
                break;
            }
            yield return new WaitForSeconds(1);
        }
        /*== This is when the car is leaving without being serviced==*/

        _departmentResponsibleForService.CarIsLeaving(this, _maintenanceNeeded);

        // A car that leaves a gas pump unserviced is not reported to the GameManager through
        // OnCarLeft.
        if (_maintenanceNeeded != CarMaintenance.GasPump)
        {
            GameManager.Instance.OnCarLeft(_maintenanceNeeded);
        }

        // The safety check just passed, so the exit route starts without checking again.
        MoveOutOfDepartmentWhenFree(false); //again no need to check
    }

    /// <summary>
    /// Switches to the department's outbound segments and starts them from the first one, with a
    /// safety check by default.
    /// </summary>
    public void MoveOutOfDepartmentWhenFree(bool shouldCheck = true)
    {
        _pathFollowing = _departmentResponsibleForService.PathOut;
        ExitToPathFollowing(0, shouldCheck);
    }

    void FollowNextPathSegmentOut()
    {
        if (_pathIndex < _pathFollowing.Count)
        {
            // The section is freed once, after the first out chunk ends while segments remain. A
            // PathOut that merges into a single chunk frees it below, before the car is destroyed.
            if (!_informedDepartmentOfLeaving)
            {
                _informedDepartmentOfLeaving = true;
                _departmentResponsibleForService.MakeSectionAvailable(_maintenanceNeeded);
            }

            ExitToPathFollowing(_pathIndex, false);
        }
        else
        {
            _carMovement = null;
            if (!_informedDepartmentOfLeaving)
            {
                _departmentResponsibleForService.MakeSectionAvailable(_maintenanceNeeded);
            }
            DoDestroy();
        }
    }

    /*#############################################*/
    internal void OnServiced()
    {
        StopCoroutine("WaitAndLeaveIfNotServiced");
        ReadyToExitGarage = false;
    }

    /*############## Triggers ##################*/

    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.layer == 11)
        {
            _carMovement = null;
        }
        else if (other.gameObject.layer == 13) //SpawnPoint, either in or out. Doesn't matter
        {
            // _informedControllerOnMoving is reset only in Initialize.
            if (_informedControllerOnMoving)
            {
                return;
            }
            Controller.StartedMoving();
            _informedControllerOnMoving = true;
        }
    }

    /// <summary>
    /// Unregisters the car from the Controller before the object is destroyed.
    /// </summary>
    void DoDestroy()
    {
        Controller.RemoveCar(this);
        Destroy(gameObject);
    }

    internal Restriction GetMovement()
    {
        return _carMovement;
    }

    /// <summary>
    /// Called by the front big bumper when its count rises from 0 to 1. It is ignored unless the
    /// current chunk moves forward, and resumes through polling rather than on trigger exit.
    /// </summary>
    internal void ObstacleInFront()
    {
        if (_myPath.Direction != FollowPathDirection.Forward)
        {
            return;
        }
        iTween.Pause(gameObject);
        StartCoroutine("StopUntilFreeToMoveForward");
    }

    internal void FreeToMoveForward()
    {
    }

    internal void ObstacleBehind()
    {
        if (_myPath.Direction != FollowPathDirection.Backwards)
        {
            return;
        }
        iTween.Pause(gameObject);
        StartCoroutine("StopUntilFreeToMoveBackwards");
    }

    internal void FreeToMoveBackwards()
    {
    }

    /// <summary>
    /// Checks every 3 seconds and resumes the paused iTween move once the front big bumper's count
    /// drops to zero.
    /// </summary>
    IEnumerator StopUntilFreeToMoveForward()
    {
        while (FrontBigBumper.ObstaclesInWay > 0)
        {
            yield return new WaitForSeconds(3);
        }
        iTween.Resume(gameObject);
    }

    /// <summary>
    /// The backward version of the front poll, watching the back big bumper.
    /// </summary>
    IEnumerator StopUntilFreeToMoveBackwards()
    {
        while (BackBigBumper.ObstaclesInWay > 0)
        {
            yield return new WaitForSeconds(3);
        }
        iTween.Resume(gameObject);
    }
}
