/*
 * Drives a mech's legacy Animation component in layers: legs play Walk or Idle on layer 0, the
 * upper body turns through Rotate_L on layer 1, and weapon bones play Shoot or Skill on layer 2.
 * The Rotate_L speed sign sets the turn direction, and its time holds the current turn. The
 * bIsAttack and bIsSkill flags are set when a clip starts and cleared by Invoke after the clip's
 * length; while either is set, rotation is frozen.
 */
using UnityEngine;
using System.Collections;

public class Assault_mech_ani : UnitAni {
	public Transform[] upperBodys;
	public Transform[] lowerBodys;
	public Transform[] skillWeapons;
	public Transform[] attackWeapons;
    private bool bIsAttack;
    private bool bIsSkill;
	
	/// <summary>
	/// Each mixing transform limits a clip to that bone and its children, so the three layers can
	/// animate separate parts at once.
	/// </summary>
	void Start()
	{
		Animation _animation = GetComponent<Animation>();
		
		for (int i=0; i < lowerBodys.Length; ++i)
		{
			_animation["Walk"].layer = 0;
			_animation["Walk"].AddMixingTransform(lowerBodys[i]);
			_animation.Play("Walk");
		}
		
		// Playing Idle after Walk on the same layer stops Walk, so Idle is the starting leg clip.
		for (int i=0; i < lowerBodys.Length; ++i)
		{
			_animation["Idle"].layer = 0;
			_animation["Idle"].AddMixingTransform(lowerBodys[i]);
			_animation.Play("Idle");
		}
		
		
		for (int i=0; i < upperBodys.Length; ++i)
		{
			_animation["Rotate_L"].layer = 1;
			_animation["Rotate_L"].AddMixingTransform(upperBodys[i]);
		}
		
		for(int i = 0; i < skillWeapons.Length; ++i)
		{
			_animation["Skill"].layer = 2;
			_animation["Skill"].AddMixingTransform(skillWeapons[i]);
		}
		
		for(int i = 0; i < attackWeapons.Length; ++i)
		{
			_animation["Shoot"].layer = 2;
			_animation["Shoot"].AddMixingTransform(attackWeapons[i]);
		}
	}
#region BaseAnimation
	public override void SetIdle()
	{
        if (!GetComponent<Animation>().IsPlaying("Idle"))
        {
            GetComponent<Animation>().Stop("Walk");
            GetComponent<Animation>().Play("Idle");
        }
	}
	
	public override void SetWalk()
	{
		if(!GetComponent<Animation>().IsPlaying("Walk")){
			GetComponent<Animation>().Stop("Idle");
			GetComponent<Animation>().Play("Walk");
		}
	}

	public override void SetRotate(float fRot)
	{
        // Rotation requests are ignored while shooting or casting.
        if (this.bIsAttack || this.bIsSkill) return;

        Animation anim = GetComponent<Animation>();
		anim["Rotate_L"].speed = fRot;
		
		if(fRot != 0)
		{
			if(!anim.IsPlaying("Rotate_L")) anim.Play("Rotate_L");
			// A time outside -1..1 is snapped back to 0.
			if(anim["Rotate_L"].time < -1 || anim["Rotate_L"].time > 1) anim["Rotate_L"].time = 0;
		}
	}
	
	public override void InitRotate()
	{
		GetComponent<Animation>()["Rotate_L"].time = 0;
	}
	
	public override void SetRotateStop()
	{
		GetComponent<Animation>()["Rotate_L"].speed = 0;
	}
	
	public override void SetRotateSpeed(float fSpeed)
	{
		GetComponent<Animation>()["Rotate_L"].speed = fSpeed;
	}
	
	public override void StartShoot()
	{
        if (this.bIsSkill) return;
		
		Animation anim = GetComponent<Animation>();
        this.bIsAttack = true;

		// Setting the speed to 0 holds the current upper-body pose while the weapon fires.
		if(anim["Rotate_L"].enabled) anim["Rotate_L"] .speed = 0;
		
		anim.Play("Shoot");

		Invoke("EndShoot", anim["Shoot"].length);
	}
	
	protected override void EndShoot()
	{
        this.bIsAttack = false;
	}

    public override void StartSkill()
    {
        if(gameObject.activeInHierarchy == false) return;
        Animation anim = GetComponent<Animation>();
        this.bIsSkill = true;

        if (anim["Rotate_L"].enabled) anim["Rotate_L"].speed = 0;
        // A skill cuts off a running Shoot clip and clears bIsAttack at once.
        if (anim["Shoot"].enabled)
        {
            anim.Stop("Shoot");
            this.bIsAttack = false;
        }
        anim.Play("Skill");

        Invoke("EndSkill", anim["Skill"].length);
        
    }

    /// <summary>
    /// Waits one second, then spawns skillMuzzle at each socket, 0.05 seconds apart, stopping if
    /// the object was deactivated.
    /// </summary>
    IEnumerator SpawnSkillProjectile()
    {
        yield return new WaitForSeconds(1f);

        if (gameObject.activeInHierarchy == false) yield break;

        for(int i = 0; i < skillSockets.Length; ++i)
        {
            Transform socketPos = skillSockets[i];
            if (skillMuzzle != null && socketPos != null)
                PoolManager.instance.Spawn(skillMuzzle, socketPos.position, socketPos.rotation, socketPos, GetComponent<BaseUnit>().MuzzleLifetime);
            yield return new WaitForSeconds(0.05f);
        }

        
    }

    protected override void EndSkill()
    {
        this.bIsSkill = false;
    }

    protected override void ResetRotation (float _RotateSpeed)
    {
        Animation anim = GetComponent<Animation>();
        float time = anim["Rotate_L"].time;

        {
            // A frame longer than half a second is skipped.
            if (Time.deltaTime > 0.5f)
            {
                return;
            }
            // The dead zone is one frame's step: with speed 2, deltaTime 0.02 and timeScale 1 it
            // is 0.04, so at time 0.5 Rotate_L plays backward at -2, and at time 0.03 its speed is
            // set to 0.
            if (time < -(_RotateSpeed * Time.deltaTime * Time.timeScale))
            {
                SetRotate(_RotateSpeed);
            }
            else if (time > _RotateSpeed * Time.deltaTime * Time.timeScale)
            {
                SetRotate(-_RotateSpeed);
            }
            else 
            {
                SetRotate(0);
            }
        }
    }
#endregion
}
