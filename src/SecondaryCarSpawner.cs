/*
 * Keeps the base spawn rules, so each interval sends one pass-by car along PassByPath1, with no
 * waiting flag.
 */
using UnityEngine;

public class SecondaryCarSpawner : CarSpawner
{
    public override void Start()
    {
        base.Start();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void SetupPassByCar(Car car)
    {
        car.MoveOnPathAndDestroy(PathHandler.Instance.PassByPath1);
    }
}
