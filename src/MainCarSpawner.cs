/*
 * Extends the base spawner with maintenance cars, each sent to a random available department, and
 * with movement rules between those cars. One waiting flag is set on every spawn and cleared only
 * by StartedMoving, and it blocks all further spawning until the last car starts moving.
 * Maintenance spawns also need an available department and their own interval, which is set from
 * the player level.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainCarSpawner : CarSpawner
{
    public List<MoveRestriction> MoveRestrictions;
    public float BaseMaintenanceSpawnInterval = 3f;
    public float SpawnTimeReductionPerLevel = .1f;

    private List<Car> _maintenanceCars = new List<Car>();
    private float _maintenanceSpawnInterval;
    private float _timeOfLastMaintenanceSpawn;
    private bool _carWaitingToStartMoving;

    public override void Start()
    {
        base.Start();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    internal void SetMaintenanceIntervalForPlayerLevel(int playerLevel)
    {
        // With the defaults, level 5 gives 3 - 0.5 = 2.5 seconds; from level 30 on the interval is
        // 0 or less and no longer delays spawns. SpawnCars only checks once per SpawnInterval, so
        // the real gap is never shorter than that.
        _maintenanceSpawnInterval = BaseMaintenanceSpawnInterval - playerLevel * SpawnTimeReductionPerLevel;
    }

    protected override bool ShouldSpawnMaintenanceCar()
    {
        return GameManager.Instance.AllDepartments.Any(dep => dep.IsAvailable())
            && Time.time - _timeOfLastMaintenanceSpawn > _maintenanceSpawnInterval
            && !_carWaitingToStartMoving;
    }

    protected override bool ShouldSpawnPassByCar()
    {
        // Pass-by cars are also held back while any maintenance car is ready to leave the garage.
        if(_carWaitingToStartMoving || _maintenanceCars.Any(car => car.ReadyToExitGarage))
            return false;
        return true;
    }

    protected override void SetupMaintenanceCar(Car car)
    {        
        _timeOfLastMaintenanceSpawn = Time.time;
        _maintenanceCars.Add(car);
        _carWaitingToStartMoving = true;

        car.gameObject.layer = 10;
        car.gameObject.GetComponent<NavMeshObstacle>().enabled = true;

        var availableDepartments = GameManager.Instance.AllDepartments.FindAll(dep => dep.IsAvailable());
        // The integer form of Random.Range leaves out the upper bound, so every index is in range.
        // ShouldSpawnMaintenanceCar checked Any on these departments just before.
        var pickedDepartment = availableDepartments[UnityEngine.Random.Range(0, availableDepartments.Count)];
        car.Initialize(pickedDepartment.Type);
        pickedDepartment.OnCarAssigned(car);
    }

    protected override void SetupPassByCar(Car car)
    {
        _carWaitingToStartMoving = true;
        car.MoveOnPathAndDestroy(PathHandler.Instance.PassByPath2);
    }

    internal override void StartedMoving()
    {
        _carWaitingToStartMoving = false;
    }

    public override void RemoveCar(Car car)
    {
        _maintenanceCars.Remove(car);
        base.RemoveCar(car);
    }

    internal override bool IsSafeToMove(Car carAsking, CarMaintenance section, MoveDirection direction)
    {
        // A move is refused when a rule matches the asking car's section and direction and another
        // maintenance car's current movement equals one of that rule's restricted pairs. Cars with
        // no movement are skipped.
        foreach (var moveRestriction in MoveRestrictions)
        {
            if(moveRestriction.MoveDirection != direction || moveRestriction.Section != section)
                continue;
            foreach (var playerCar in _maintenanceCars)
            {
                if(playerCar == carAsking || playerCar.GetMovement() == null)
                    continue;
                foreach (var restriction in moveRestriction.Restrictions)
                {
                    if (playerCar.GetMovement().MoveDirection == restriction.MoveDirection && playerCar.GetMovement().Section == restriction.Section)
                        return false;
                }
            }
        }
        return true;
    }
}

[Serializable]
public class MoveRestriction
{
    public CarMaintenance Section;
    public MoveDirection MoveDirection;
    public List<Restriction> Restrictions;
}

[Serializable]
public class Restriction
{
    public CarMaintenance Section;
    public MoveDirection MoveDirection;
}
