/*
 * Settings holder for one object: a data string, a skinned-mesh flag, an object type and an
 * animation import toggle.
 */
using UnityEngine;

public class PrefabLabData : MonoBehaviour {
	public string Data;
	
	public bool SkinnedMeshes = false;
	
	public PrefabLabObjectType Type = PrefabLabObjectType.Old;
	
	public bool ImportAnimationsAutomatically = true;
}
