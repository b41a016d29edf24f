using UnityEngine;

/// <summary>
/// The rear counterpart of FrontBigBumpCollider: it pauses its car while something is behind it
/// and the car is reversing.
/// </summary>
public class BackBigBumpCollider : MonoBehaviour
{
    public Car Car;
    /// <summary>
    /// Number of overlapping colliders on layers 8, 9 and 10. The car reads it to decide when to
    /// resume.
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
            // Only the change from 0 to 1 tells the car. Further obstacles just raise the count.
            if (ObstaclesInWay == 1)
            {
                Car.ObstacleBehind();
            }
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
            if (ObstaclesInWay == 0)
            {
                Car.FreeToMoveBackwards();
            }
        }
    }
}
