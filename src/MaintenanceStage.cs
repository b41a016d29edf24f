/*
 * Lists the steps of each maintenance process, grouped by maintenance type.
 */
using UnityEngine;


[System.Serializable] //so it appears on inspector
public enum MaintenanceStage{
	CoolingFluidExtract,
	CoolingFluidTempStorage,
	CoolingFluidPermStorage1,
	CoolingFluidPermStorage2,
	CoolingFluidPermStorage3,
	CoolingFluidSpill,
	CoolingFluidCollection,
	BrakeFluidExtract,
    BrakeFluidTempStorage,
    BrakeFluidPermStorage1,
    BrakeFluidPermStorage2,
    BrakeFluidPermStorage3,
	BrakeFluidSpill,
	BrakeFluidCollection,
	TiresChange1,
    TiresChange2,
    TiresChange3,
	TiresDispose1,
	TiresDispose2,
	OilCheckLevel,
	OilExtractOil,
	OilSpill,
	OilExtractFilter,
	OilSelectNewReplacementOil,
	OilUsedOilStorage,
	OilDataRecording,
	BatteryExtract,
	BatteryLeak,
	BatteryDispose1,
	BatteryDispose2,
	PaintSurplusAndCleanPartsFromOil,
	PaintFillDefectsWithPutty,
    PaintPaintBodyWithFiller,
	PaintWashBody,
	PaintPaintCar,
	PaintDispose,
	CarwashPreparation,
	CarwashWashing1,
	CarwashWashing2,
	CarwashWasteDispose1,
	CarwashWasteDispose2,
	CarwashWastetreatment1,
	CarwashWastetreatment2,
	CarwashWastetreatment3,
	CarwashWastetreatment4,
	
}
