using UnityEngine;

/// <summary>
/// The rear counterpart of FrontSmallBumpCollider. It only counts what is behind the car and
/// tells the car nothing.
/// </summary>
public class BackSmallBumpCollider : MonoBehaviour
{
    public Car Car;
    /// <summary>
    /// Counts overlapping colliders on layers 8, 9 and 10, up on enter and down on exit. It returns
    /// to zero once all of them have left.
    /// </summary>
    public int ObstaclesInWay;

    void OnTriggerEnter(Collider other)
    {
        var layer = other.gameObject.layer;
        if (layer == 8 //new car/exiting
            || layer == 9 //parked car
            || layer == 10) //service car
        {
            ObstaclesInWay++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        var layer = other.gameObject.layer;
        if (layer == 8 //new car/exiting
            || layer == 9 //parked car
            || layer == 10) //service car
        {
            ObstaclesInWay--;
        }
    }
}
