/*
 * Base animation component whose virtual hooks do nothing here; Unit reaches them by name through
 * SendMessage or through GetComponent, so subclasses override them to play walking, idle, turning,
 * shooting and skill animations.
 */
using UnityEngine;

public class UnitAni : MonoBehaviour
{
    public Transform[] skillSockets;
    public Transform skillProjectile;
    public Transform skillMuzzle;

    void Start()
    {
    }

    public virtual void SetIdle()
    {
    }

    public virtual void SetWalk()
    {
    }

    public virtual void SetRotate(float fRot)
    {
    }

    public virtual void InitRotate()
    {
    }

    public virtual void SetRotateStop()
    {
    }

    public virtual void SetRotateSpeed(float fSpeed)
    {
    }

    public virtual void StartShoot()
    {
    }

    protected virtual void EndShoot()
    {
    }

    public virtual void StartSkill()
    {
    }

    protected virtual void EndSkill()
    {
    }

    protected virtual void ResetRotation(float _RotateSpeed)
    {
    }
}
