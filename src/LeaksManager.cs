using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts oil leaks at the scene's leak spots, each with a clickable star over it. GameManager asks
/// for one leak at a time and schedules the next when it is cleared or disappears.
/// </summary>
public class LeaksManager : MonoBehaviour
{
    public List<Transform> LeakPositions;
    public OilLeak LeakPrefab;
    public UILeakStar LeakStarPrefab;
    /// <summary>
    /// Screen-space parent the star clones go under.
    /// </summary>
    public Transform LeakStarParent;
    /// <summary>
    /// Seconds of game time a leak waits to be cleared before it disappears.
    /// </summary>
    public float LeakLifetime = 15;

    public void CreateLeak()
    {
        // The int overload excludes the maximum, so any spot can be picked.
        Transform spot = LeakPositions[Random.Range(0, LeakPositions.Count)];

        OilLeak leak = Instantiate(LeakPrefab);
        leak.transform.position = spot.position;
        leak.gameObject.SetActive(true);

        UILeakStar star = Instantiate(LeakStarPrefab);
        star.transform.SetParent(LeakStarParent, false);
        // Reset after parenting so the clone does not inherit a scale from the canvas hierarchy.
        star.transform.localScale = Vector3.one;
        star.gameObject.SetActive(true);
        star.Controller = leak;
        star.DisplayInWorldPosition(spot.position);

        leak.Initialize(star, LeakLifetime);
    }
}
