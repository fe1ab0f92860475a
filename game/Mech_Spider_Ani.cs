/*
 * Drives a spider mech through legacy Animation components. Upper bodies play a "Rotate" clip
 * whose speed and time express turning, attack weapons play "Attack" and skill weapons play
 * "Skill". The flags bIsAttack and bIsSkill freeze rotation while either action runs. Each flag is
 * cleared by EndShoot or EndSkill, which Invoke schedules after the first weapon's clip length, or
 * which is called at once when no weapon is assigned. A skill cancels a running attack, while a
 * shot is ignored during a skill.
 */
using UnityEngine;

public class Mech_Spider_Ani : UnitAni{

	public Transform[] upperBodys;
	public Transform[] lowerBodys;
	public Transform[] skillWeapons;
	public Transform[] attackWeapons;

	private bool bIsAttack;
	private bool bIsSkill;

	void Start(){
	}
	
	public override void SetIdle()
	{
        gameObject.GetComponent<Animation>().Play("Idle");
	}
	
	public override void SetWalk()
	{
        gameObject.GetComponent<Animation>().Play("Walk");
	}
	
	/// <summary>
	/// Clip speed carries the turn rate and direction; the clip starts only when a nonzero rate
	/// arrives, and its time snaps back to 0 once it leaves -1..1 (a time of 1.2 becomes 0). During
	/// an attack or skill the call does nothing.
	/// </summary>
	public override void SetRotate(float fRot)
	{
		if(!bIsAttack && !bIsSkill)
		{
			for(int nBodyIndex = 0; nBodyIndex < upperBodys.Length; ++nBodyIndex)
			{
			    Animation anim = upperBodys[nBodyIndex].GetComponent<Animation>();
				anim["Rotate"].speed = fRot;
				if(fRot != 0.0f && !anim.IsPlaying("Rotate"))
					anim.Play("Rotate");
				if(anim["Rotate"].time < -1.0f || anim["Rotate"].time > 1.0f)
					anim["Rotate"].time = 0.0f;
			}
		}
	}

	/// <summary>
	/// Resets only the clip time on each upper body; the current speed is kept.
	/// </summary>
	public override void InitRotate()
	{
		for(int nBodyIndex = 0; nBodyIndex < upperBodys.Length; ++nBodyIndex)
		{
			Animation anim = upperBodys[nBodyIndex].GetComponent<Animation>();
			anim["Rotate"].time = 0.0f;
		}
	}
	
	public override void SetRotateStop()
	{
		for(int nBodyIndex = 0; nBodyIndex < upperBodys.Length; ++nBodyIndex)
		{
			Animation anim = upperBodys[nBodyIndex].GetComponent<Animation>();
			anim["Rotate"].speed = 0.0f;
		}
	}

	public override void SetRotateSpeed(float fSpeed)
	{
		for(int nBodyIndex = 0; nBodyIndex < upperBodys.Length; ++nBodyIndex)
		{
			Animation anim = upperBodys[nBodyIndex].GetComponent<Animation>();
			anim["Rotate"].speed = fSpeed;
		}
	}
	
	/// <summary>
	/// bIsAttack is set before rotation is frozen, so SetRotate calls are ignored until EndShoot
	/// runs; speed is zeroed only where the Rotate state is enabled.
	/// </summary>
	public override void StartShoot()
	{
		if(bIsSkill)
			return;
		
		bIsAttack = true;
		
		for(int nBodyIndex = 0; nBodyIndex < upperBodys.Length; ++nBodyIndex)
		{
			Animation anim = upperBodys[nBodyIndex].GetComponent<Animation>();
			if(anim["Rotate"].enabled)
				anim["Rotate"].speed = 0.0f;
		}
		
		if(attackWeapons.Length > 0)
		{
			for(int nWeaponIndex = 0; nWeaponIndex < attackWeapons.Length; ++nWeaponIndex)
			{
				Animation anim = attackWeapons[nWeaponIndex].GetComponent<Animation>();
				anim.Play("Attack");
			}
			
			// The delay uses only the first attack weapon's Attack length; the other weapons' clip
			// lengths are not considered.
			Invoke("EndShoot", attackWeapons[0].GetComponent<Animation>()["Attack"].length);
		}
		else
		{
			EndShoot();
		}
	}
	
	protected override void EndShoot()
	{
		bIsAttack = false;
	}
	
	/// <summary>
	/// A skill takes priority: it freezes rotation, stops any enabled Attack clip and clears
	/// bIsAttack, so rotation stays locked only by bIsSkill until EndSkill.
	/// </summary>
	public override void StartSkill()
	{
		bIsSkill = true;
		
		for(int nBodyIndex = 0; nBodyIndex < upperBodys.Length; ++nBodyIndex)
		{
			Animation anim = upperBodys[nBodyIndex].GetComponent<Animation>();
			if(anim["Rotate"].enabled)
				anim["Rotate"].speed = 0.0f;
		}
		
		for(int nWeaponIndex = 0; nWeaponIndex < attackWeapons.Length; ++nWeaponIndex)
		{
			Animation anim = attackWeapons[nWeaponIndex].GetComponent<Animation>();
			if(anim["Attack"].enabled)
				anim.Stop("Attack");
		}
		bIsAttack = false;
		
		if(skillWeapons.Length > 0)
		{
			for(int nWeaponIndex = 0; nWeaponIndex < skillWeapons.Length; ++nWeaponIndex)
			{
				Animation anim = skillWeapons[nWeaponIndex].GetComponent<Animation>();
				
				anim.Play("Skill");
			}
			
			// Spawns the muzzle effect at each non-null inherited skill socket, parented to it,
			// with the lifetime taken from BaseUnit; nothing spawns when skillMuzzle is null.
			for(int nSocketIndex = 0; nSocketIndex < skillSockets.Length; ++nSocketIndex)
			{
				Transform swm_socket = skillSockets[nSocketIndex];
				if(skillMuzzle != null && swm_socket != null)
					PoolManager.instance.Spawn(skillMuzzle, swm_socket.position, swm_socket.rotation, swm_socket, this.GetComponent<BaseUnit>().MuzzleLifetime);
			}
			
			Invoke("EndSkill", skillWeapons[0].GetComponent<Animation>()["Skill"].length);
		}
		else
		{
			EndSkill();
		}
	}

	protected override void EndSkill()
	{
		bIsSkill = false;
	}
	
	/// <summary>
	/// Steers the first upper body's Rotate time back toward 0. The step is speed × deltaTime ×
	/// timeScale; a time below minus the step turns positive, above it turns negative, and inside
	/// it stops. With speed 2, dt 0.02 and scale 1 the step is 0.04, so a time of 0.03 stops. The
	/// dead zone keeps it from overshooting back and forth.
	/// </summary>
	protected override void ResetRotation(float _RotateSpeed)
	{
		if(upperBodys.Length > 0)
		{
			Animation anim = upperBodys[0].GetComponent<Animation>();
			
			float ftime = anim["Rotate"].time;
			
			if(ftime < -_RotateSpeed * Time.deltaTime * Time.timeScale)
			{
				SetRotate(_RotateSpeed);
			}
			else if(ftime > _RotateSpeed * Time.deltaTime * Time.timeScale)
			{
				SetRotate(-_RotateSpeed);
			}
			else
			{
				SetRotate(0.0f);
			}
		}
	}
}
