using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton holding the paths pass-by cars drive along, and drawing the path picked with
/// CarPath's "Draw Path" as gizmo lines.
/// </summary>
public class PathHandler : MonoBehaviour
{
    public CarPath PassByPath1;
    public CarPath PassByPath2;

    /// <summary>
    /// Set by CarPath.DrawPath. Null draws nothing.
    /// </summary>
    public static List<Transform> PathToDraw;

    private static PathHandler _instance;
    public static PathHandler Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A second instance logs an error and is not registered; Instance keeps pointing at the
        // first one.
        if (_instance)
        {
            Debug.LogError("Duplicate PathHandler Instance");
        }
        else
        {
            _instance = this;
        }
    }

    void OnDrawGizmos()
    {
        if (PathToDraw == null)
        {
            return;
        }
        // One line between each pair of consecutive points.
        for (int i = 1; i < PathToDraw.Count; i++)
        {
            Gizmos.DrawLine(PathToDraw[i - 1].position, PathToDraw[i].position);
        }
    }
}
