/*
 * Holds an ordered list of waypoint transforms with a travel direction, total duration and easing
 * for iTween. Car uses one instance per car as a buffer, and AddPath merges compatible segments
 * into it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarPath : MonoBehaviour
{   
    public FollowPathDirection Direction;
    public float Duration;
    public List<Transform> Path = new List<Transform>();
    public bool CheckForErrors = true;
    public iTween.EaseType EaseType = iTween.EaseType.linear;

    void Start()
    {
        // Assumes each waypoint is a child of this object, so a count mismatch is logged.
        if (CheckForErrors && transform.childCount != Path.Count)
        {
            Debug.LogError("error in Path " + transform.name);
        }
    }

    /// <summary>
    /// The sign follows Direction, so the car faces its travel direction, including when reversing.
    /// </summary>
    public float GetLookAheadValue()
    {
        switch(Direction)
        {
            case FollowPathDirection.Forward:
                return 0.05f;
            case FollowPathDirection.Backwards:
                return -0.05f;   
            default:
                return 0;
        }
    }
    [ContextMenu("Draw Path")]
    public void DrawPath()
    {
        // Passes the Path list itself, not a copy.
        PathHandler.PathToDraw = Path;
    }

    //Append the given path to this one if direction and easing match
    internal bool AddPath(CarPath path)
    {
        // Example: an empty buffer plus a Forward segment of 2 seconds takes Forward and 2
        // seconds. A second Forward segment with the same ease and 3 seconds gives 5 seconds,
        // while a Backwards segment is refused.
        if (Path.Count > 0)
        {
            if (Direction != path.Direction || EaseType != path.EaseType)
            {
                return false;
            }
            Path.AddRange(path.Path);
            Duration += path.Duration;
        }
        else
        {
            Path.AddRange(path.Path);
            Direction = path.Direction;
            Duration = path.Duration;
            EaseType = path.EaseType;
        }
        return true;
    }

}
