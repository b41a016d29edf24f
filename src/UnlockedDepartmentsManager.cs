/*
 * Keeps one scene-wide instance that reveals unlocked departments. For each unlocked maintenance
 * type it marks the matching department unlocked through GameManager's lookup and hides that
 * department's roof object. Awake must have run before Instance is read.
 */
using UnityEngine;
using GameSparks.Core;
using System.Collections.Generic;

public class UnlockedDepartmentsManager : MonoBehaviour {

	public GameObject OilRoof;
	public GameObject TiresRoof;
	public GameObject BrakeFluidRoof;
	public GameObject CoolingFluidRoof;
	public GameObject CarwashRoof;
	public GameObject PaintRoof;

	
	private static UnlockedDepartmentsManager _instance;
	public static UnlockedDepartmentsManager Instance{
		get{
			return _instance;
		}
	}

	void Awake () {
		
		// A second copy only logs an error, and the first copy stays the instance.
		if(_instance){
			Debug.LogError("Duplicate UnlockedDepartmentsManager Instance");
		}else{
			_instance = this;
		}
		
	}

	internal void SetUnlockedBuildings(List<CarMaintenance> unlockedBuildings) {
		foreach(CarMaintenance building in unlockedBuildings){
			GameManager.Instance.MaintenaceTypeToDepartment[building].SetUnlocked(true);
			switch(building){
				// The gas pump and the battery are marked unlocked but have no roof to hide.
				case CarMaintenance.GasPump:
					break;
				case CarMaintenance.Oil:
					OilRoof.SetActive(false);
					break;
				case CarMaintenance.Tire:
					TiresRoof.SetActive(false);
					break;
				case CarMaintenance.Battery:
					break;
				case CarMaintenance.BrakeFluid:
					BrakeFluidRoof.SetActive(false);
					break;
				case CarMaintenance.CoolingFluid:
					CoolingFluidRoof.SetActive(false);
					break;
				case CarMaintenance.CarWash:
					CarwashRoof.SetActive(false);
					break;
				case CarMaintenance.Paint:
					PaintRoof.SetActive(false);
					break;
				default:
					Debug.LogError(" wrong building type " + building);
					break;
			}
		}
	}

}
