/*
 * Whether something is entering or exiting, serializable for the inspector.
 */
using UnityEngine;


[System.Serializable]
public enum MoveDirection{
	Entering,
	Exiting
	
}
