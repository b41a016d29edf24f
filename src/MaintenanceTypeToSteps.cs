/*
 * Serializable inspector data: a stored waste item's material, and one maintenance type's step
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DisposedMaterialSpec
{
    public CarMaintenance Material;
}

[System.Serializable]
public class MaintenanceTypeToSteps
{
    public CarMaintenance Type;
    public List<SequenceStep> Steps;
}
