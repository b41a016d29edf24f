/*
 * Object kinds with explicit integer values, so stored numbers stay stable.
 */
using UnityEngine;

public enum PrefabLabObjectType
{
	Root = 0,
	
	SkinnedMesh = 1,
	
	NotSpecified = 2,
	
	Old = 3
}
