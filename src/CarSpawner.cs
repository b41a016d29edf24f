/*
 * Spawns cars at this object's position and rotation on a repeating timer. Virtual hooks decide
 * which kind of car to create and how to set it up. Start registers the spawner with GameManager
 * and OnDestroy unregisters it, but spawning only begins once StartSpawning is called. Each car
 * created is kept in SpawnedCars until RemoveCar drops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarSpawner : MonoBehaviour
{
    public Car CarPrefab;
    public float SpawnInterval = 3f;
    protected List<Car> SpawnedCars = new List<Car>();

    public virtual void Start()
    {
        GameManager.Instance.CarSpawners.Add(this);
    }

    public virtual void OnDestroy()
    {
        GameManager.Instance.CarSpawners.Remove(this);
    }

    public void StartSpawning()
    {
        // The coroutine is started by its name, so StopCoroutine can stop it with the same string.
        StartCoroutine("SpawnCars");
    }

    public IEnumerator SpawnCars()
    {
        // Loops for the spawner's lifetime. Each pass waits SpawnInterval and spawns at most one
        // car, and the maintenance check wins over the pass-by check.
        while (true)
        {
            yield return new WaitForSeconds(SpawnInterval);
            if (ShouldSpawnMaintenanceCar())
            {
                var newCar = CreateCar();
                SpawnedCars.Add(newCar);
                SetupMaintenanceCar(newCar);
            }
            else if(ShouldSpawnPassByCar())
            {
                var newCar = CreateCar();
                SpawnedCars.Add(newCar);
                SetupPassByCar(newCar);
            }
            
        }
    }

    protected virtual bool ShouldSpawnMaintenanceCar()
    {
        return false;
    }

    private Car CreateCar()
    {
        var newCar = Instantiate<Car>(CarPrefab);
        newCar.Controller = this;
        newCar.ReadyToExitGarage = false;
        newCar.transform.position = transform.position;
        newCar.transform.rotation = transform.rotation;
        return newCar;
    }

    protected virtual void SetupMaintenanceCar(Car car)
    {
    }

    protected virtual bool ShouldSpawnPassByCar()
    {
        return true;
    }

    protected virtual void SetupPassByCar(Car car)
    {
    }

    public virtual void RemoveCar(Car car)
    {
        SpawnedCars.Remove(car);
    }

    /// <summary>
    /// The base spawner puts no limits on movement; MainCarSpawner overrides this.
    /// </summary>
    internal virtual bool IsSafeToMove(Car carAsking, CarMaintenance section, MoveDirection direction)
    {
        return true;
    }

    internal virtual void StartedMoving()
    {
    }
}
