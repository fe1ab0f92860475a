/*
 * Runs one pooled shot: Launch sets it up and Update advances it according to its type. Bullets,
 * lasers, lightning and tesla apply damage at once through ProjectileHit. Missiles and bombs fly
 * forward each frame until an overlap sphere on the launch layer mask finds something. Lasers fade
 * out, tesla beams scroll and stretch toward the hit point, and any shot still active when its
 * timeout runs out returns to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour
{
	public ProjecileType type;

	public float Timeout = 5f;
	public float Velocity = 10f;
	public float HomingSpeed = 1f;
	public float MissileRadius = 0.1f;
	//YN : add laser
	public float FadeSpeed = 5f;
	public Color startColor = Color.black, endColor = Color.white;

	public GameObject ImpactFX;
	public AudioClip ImpactSFX;
	public float ExplosionRadius = 0f;

	public bool Homing = false;

	public TrailRenderer TrailRender = null;
	public bool RotateWithSocket = false;
	public LineRenderer LineRender;

	public Sprite spriteRender;
	
	/// <summary>
	/// Per-launch state: Launch resets the timeout, the shake flag and the laser alpha because
	/// pooled projectiles are reused.
	/// </summary>
	float currentTimeout;
	float trailDuration;
	float calculatedDamage;
	Transform targetCenterT;
	Vector3 hitPoint;
	LayerMask layerMask;
	float beamLength;
	float offset;
	bool bIsShaked;
	float colorAlpha = 1f;
	public void Launch(Transform socket, float damage, BaseUnit target, Vector3 _hitPoint, LayerMask layer)
	{
		// Homing follows the target's CenterPoint; with no target, a missile steers at the given
		// hit point instead.
		if (target != null)
		{
			targetCenterT = target.CenterPoint.transform;
		}
		else
		{
			targetCenterT = null;
		}
		hitPoint = _hitPoint;
		layerMask = layer;
		currentTimeout = Timeout;
		bIsShaked = false;
		CalculateDamage(damage);
		switch (type)
		{
			case ProjecileType.Bullet:
				// Bullets have no flight: damage is applied and the object goes back to the pool
				// within Launch.
				ProjectileHit(target, _hitPoint);
				PoolManager.instance.Despawn(transform);
				break;
			case ProjecileType.Missile:
			case ProjecileType.Bomb:
				if (TrailRender != null)
				{
					StartCoroutine(ResetTrail());
				}
				break;

			case ProjecileType.Laser:
				ProjectileHit(target, _hitPoint);
				if (LineRender != null)
				{
					// Alpha is set back to full because a reused laser finished its previous shot
					// faded out.
					startColor.a = endColor.a = colorAlpha = 1f;
					LineRender.SetColors(startColor, endColor);

					if (RotateWithSocket)
					{
						Despawn despawn = transform.gameObject.GetComponent<Despawn>();
						if (despawn == null)
						{
							despawn = transform.gameObject.AddComponent<Despawn>();
						}
						despawn.Initialize(-1f);

						// Parenting to the socket makes the beam follow the firing point.
						transform.parent = socket;
					}
					// The beam end is set along local z, so it meets the hit point only along the
					// projectile's own forward direction.
					beamLength = Vector3.Distance(transform.position, _hitPoint);
					LineRender.SetPosition(1, new Vector3(0, 0, beamLength)); //YN : It's local position.
				}
				break;
			case ProjecileType.Lighting:
			// These deal damage once here and then stay until the timeout in Update.
			case ProjecileType.Tesla:
				ProjectileHit(target, _hitPoint);
				break;
			default:
				//nothing
				break;
		}
	}

	void Awake()
	{
		switch (type)
		{
			case ProjecileType.Bullet:
				break;
			case ProjecileType.Bomb:
			case ProjecileType.Missile:
				if (TrailRender != null)
				{
					// Cached once per pooled object so that ResetTrail can restore it after
					// clearing the trail.
					trailDuration = TrailRender.time;
				}
				break;
			case ProjecileType.Laser:
				break;

		}
	}

	void Update()
	{
		// Outside Play and Gacha modes nothing moves, and the timeout is paused as well.
		if (Global.currentMode != GameMode.Play && Global.currentMode != GameMode.Gacha)
		{
			return;
		}
		switch (type)
		{
			case ProjecileType.Bullet:
				break;
			case ProjecileType.Missile:
				if (Homing)
				{
					if (targetCenterT != null)
					{
						// Lerping by deltaTime × HomingSpeed turns a share of the remaining angle
						// each frame: with HomingSpeed 1 at 60 frames per second, that share is
						// about 1.7 percent.
						transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(targetCenterT.position - transform.position), Time.deltaTime * HomingSpeed);
					}
					else
					{
						//YN : actually it's no need that receive the position data by parameter of launch()
						transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(hitPoint - transform.position), Time.deltaTime * HomingSpeed);
					}
				}
				Vector3 v3Speed = transform.forward * Time.deltaTime * Velocity;
				transform.position += v3Speed;
				Collider[] colliders = Physics.OverlapSphere(transform.position, MissileRadius, layerMask);
				// The first overlapped collider takes the hit; the missile is then spent.
				for (int i = 0; i < colliders.Length; i++)
				{
					BaseUnit hitTarget;
					hitTarget = colliders[i].gameObject.GetComponent<BaseUnit>();
					ProjectileHit(hitTarget, transform.position);

					PoolManager.instance.Despawn(transform);
					break;
				}
				break;
			case ProjecileType.Bomb:
				// A pitch of 90 turns forward straight down, so bombs fall vertically whatever
				// their spawn rotation.
				transform.eulerAngles = new Vector3(90f, 0, 0);
				Vector3 v3BombSpeed = transform.forward * Time.deltaTime * Velocity;
				transform.position += v3BombSpeed;
				Collider[] collidersBomber = Physics.OverlapSphere(transform.position, MissileRadius, layerMask);
				// The camera shakes only once per launch, on the first overlap.
				if (collidersBomber.Length > 0 && !bIsShaked)
				{
					GameManager.instance.CameraShake();
					bIsShaked = true;
				}
				for (int i = 0; i < collidersBomber.Length; i++)
				{
					BaseUnit hitTarget;
					hitTarget = collidersBomber[i].gameObject.GetComponent<BaseUnit>();
					// Impact effects spawn 2 units above the bomb, while the explosion sphere in
					// ProjectileHit stays centred on the bomb itself.
					ProjectileHit(hitTarget, transform.position + Vector3.up * 2);

					PoolManager.instance.Despawn(transform);
					break;
				}
				break;

			case ProjecileType.Laser:
				if (colorAlpha >= 0)
				{
					// Alpha drops by FadeSpeed per second, so at 5 the beam fades in about 0.2
					// seconds and is despawned on the first frame after it goes below zero.
					startColor.a = endColor.a = colorAlpha -= FadeSpeed * Time.deltaTime;
					LineRender.SetColors(startColor, endColor);
				}
				else
				{
					PoolManager.instance.Despawn(transform);
				}
				break;
			case ProjecileType.Tesla:
				// Scrolls the beam texture by 2 per second and stretches z to a tenth of the
				// distance to hitPoint, e.g. 30 units gives a z scale of 3.
				offset -= Time.deltaTime * 2;
				transform.GetComponentInChildren<LineRenderer>().material.SetTextureOffset("_MainTex", new Vector2(offset, 0f));
				beamLength = Vector3.Distance(transform.position, hitPoint);
				Vector3 v3Scale = transform.localScale;
				v3Scale.z = beamLength * 0.1f;
				transform.localScale = v3Scale; //YN : for the direction corrigible
				break;
			default:
				//nothing
				break;
		}

		// The only exit for tesla and lightning shots, and for missiles or bombs that hit nothing.
		currentTimeout -= Time.deltaTime;
		if (currentTimeout <= 0f)
		{
			PoolManager.instance.Despawn(transform);
		}
	}

	void ProjectileHit(BaseUnit target, Vector3 impactPosition)
	{
		// With an explosion radius the direct target gets no separate hit; only units inside the
		// sphere are damaged, each once however many colliders it has.
		if (ExplosionRadius > 0f)
		{
			Collider[] cols = Physics.OverlapSphere(transform.position, ExplosionRadius, layerMask);
			List<BaseUnit> attackUnits = new List<BaseUnit>();
			for (int i = 0; i < cols.Length; i++)
			{
				BaseUnit attackUnit = cols[i].GetComponent<BaseUnit>();
				if (attackUnit != null && !attackUnits.Contains(attackUnit))
				{
					attackUnits.Add(attackUnit);
					// Damage falls off linearly from full at the centre to zero at the radius:
					// with radius 4 and damage 100, a unit 1 unit away takes 75.
					float explosionDamage = ExplosionDamage(calculatedDamage, attackUnit.transform.position);
					attackUnit.ApplyDamage(explosionDamage);
				}
			}
		}
		else if (target != null)
		{
			target.ApplyDamage(calculatedDamage);
		}

		if (ImpactFX != null)
		{
			ParticleSystem explosion = ImpactFX.GetComponent<ParticleSystem>();
			// Spawns the ParticleSystem's transform from the pool at the impact point, so ImpactFX
			// must carry a ParticleSystem.
			PoolManager.instance.Spawn(explosion.transform, impactPosition, Quaternion.identity, null, 1f);
		}
		if (ImpactSFX != null)
		{

			AudioManager.instance.Play2DSoundFX(ImpactSFX);
		}
	}

	void CalculateDamage(float damage)
	{
		// Stores the launch damage unchanged for ProjectileHit.
		calculatedDamage = damage;
	}

	/// <summary>
	/// This will be an inverse proportion of the distance to the explosion
	/// </summary>
	float ExplosionDamage(float calculatedDamage, Vector3 targetPosition)
	{
		Vector3 distance = targetPosition - transform.position;
		float distanceMagnitude = distance.magnitude;
		float proportion = (ExplosionRadius - distanceMagnitude) / ExplosionRadius;
		float explosionDamage = proportion * calculatedDamage;

		// Distance is measured to the unit's transform, and units beyond the radius get zero
		// rather than negative damage.
		return Mathf.Max(0f, explosionDamage);
	}

	IEnumerator ResetTrail()
	{
		// Zero time clears the trail left from the previous pooled flight. It is restored after
		// the frame so the new path draws normally.
		TrailRender.time = 0f;
		yield return new WaitForEndOfFrame();
		TrailRender.time = trailDuration;
	}


}
