/*
 * Every Duration seconds, picks a random turret yaw within ±TurretAngle and barrel pitch within
 * ±BarrelAngle, and each frame eases any assigned Turret and Barrel toward those targets.
 */
using UnityEngine;

public class UnitLook : MonoBehaviour {
    public float TurretAngle = 50f;
    public float BarrelAngle = 10f;
    public float Duration = 5f;

    public Transform Turret;
    public Transform Barrel;

    private float refreshTime;

    private Vector3 turretRotation;
    private Vector3 barrelRotation;

    void Start()
    {
        refreshTime = Duration;
    }

    void Update()
    {
        if (Turret != null)
        {
            // Using Time.deltaTime as the Slerp fraction covers a share of the remaining angle
            // each frame, so motion slows near the target; targets start at zero until the first
            // refresh.
            Turret.localRotation = Quaternion.Slerp(Turret.localRotation, Quaternion.Euler(turretRotation), Time.deltaTime);
        }

        if (Barrel != null)
        {
            Barrel.localRotation = Quaternion.Slerp(Barrel.localRotation, Quaternion.Euler(barrelRotation), Time.deltaTime);
        }

        refreshTime -= Time.deltaTime;

        if (refreshTime < 0)
        {
            refreshTime = Duration;
            turretRotation = new Vector3(0, Random.Range(-TurretAngle, TurretAngle), 0);
            barrelRotation = new Vector3(Random.Range(-BarrelAngle, BarrelAngle), 0, 0);
        }
    }
}
