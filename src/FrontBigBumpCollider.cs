using UnityEngine;

public class FrontBigBumpCollider : MonoBehaviour
{
    /*After activating for the first time a coroutine will start checking if the car is free 
     every 3 seconds. Once free, itween will resume*/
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
            // Only the change from 0 to 1 pauses the car. Further obstacles just raise the count.
            if (ObstaclesInWay == 1)
            {
                Car.ObstacleInFront();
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
                Car.FreeToMoveForward();
            }
        }
    }
}
