using UnityEngine;

/// <summary>
/// Department kinds. Values are ordinal, so reordering changes serialized data.
/// </summary>
[System.Serializable] //so it appears on inspector
public enum CarMaintenance{
	Tire,
	Oil,
	CarWash,
	GasPump,
	Paint,
	Battery,
	BrakeFluid,
	CoolingFluid,
}
