/*
 * Names of UI panels, with None as the empty choice.
 */
using UnityEngine;

public enum Panel{
	None,
	StartMenu,
	Sequence,
	TaskCompleted,
}
