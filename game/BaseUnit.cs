/*
 * Defines a unit base class for combat. Each frame it finds a visible target inside its range,
 * turns its turret toward it and fires pooled projectiles from its socket points in turn. Incoming
 * damage goes through the shield points first and then through defence, and a unit grants its
 * resource rewards when it dies. Initialize must run before the HP, SP or UpgradeLevel setters are
 * used, because they write to the stat bar it creates. Ability modifiers change the multipliers
 * and per-second amounts that Update and ApplyDamage read through the X properties.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One upgrade level's stat increments. The UpgradeLevel setter adds each field to the matching
/// stat on the unit.
/// </summary>
[System.Serializable]
public struct UnitUpgrade
{
    public int UpgradePrice;

    public float HealthUpgrade;
    
    public float DamageUpgrade;

    public float RangeUpgrade;

    [Header("Shield Unit")]
    public float ShieldPowerUpgrade;

    /// <summary>
    /// Sets only the price. Every stat increment starts at zero, so an upgrade built this way
    /// changes nothing but Price.
    /// </summary>
    public UnitUpgrade(int upgradePrice)
    {
        this.UpgradePrice = upgradePrice;
        this.HealthUpgrade = 0;
        this.DamageUpgrade = 0;
        this.RangeUpgrade = 0;
        this.ShieldPowerUpgrade = 0;
    }
}

/// <summary>
/// Only Initialize creates unitStat and SPBar, so a unit must be initialised before its HP, SP or
/// upgrade level changes.
/// </summary>
public class BaseUnit : MonoBehaviour 
{
    /// <summary>
    /// ApplyDamage routes damage through SP only while this is true. Initialize turns it off.
    /// </summary>
    public bool HasShield { get; set; }

    public Sprite Icon;
    public string Name;
    [TextArea]
    public string Description;
    public float TotalHP = 100.0f;
    /// <summary>
    /// Initialize keeps a nonzero value, clamped to TotalHP. A value of 0 counts as unset and is
    /// replaced by full health.
    /// </summary>
    public float CurrentHP;
    public float TotalSP = 100.0f;
    public float CurrentSP;
    public float SPRegen = 10.0f;
    /// <summary>
    /// Seconds after a shielded hit before SP starts to regenerate again. Update counts this down
    /// in lastDamageTime.
    /// </summary>
    public float SPRegenDelay = 5.0f;

    public float Damage = 10.0f;
    public float Defence = 1.0f;
    public float AttackRange = 10.0f;
    /// <summary>
    /// A cooldown, not a rate. After each shot lastFire is set to this and counted down by
    /// fireRateX per second. For example, FireRate 2 with a fire-rate multiplier of 2 gives one
    /// shot per second.
    /// </summary>
    public float FireRate = 2.0f;
    /// <summary>
    /// Counted down by fireRateX per second, the same as the fire cooldown.
    /// </summary>
    public float ReloadDuration = 1.0f;
    /// <summary>
    /// Ammo is spent only when RequireReloading is set. Even so, a value of 0 means currentAmmo
    /// never rises above 0 and the unit never fires.
    /// </summary>
    public int TotalAmmo = 1;

    public int Price = 0;
    public int GoldReward = 0;
    public int DiaReward = 0;
    public int FuelReward = 0;

    public Transform TurretObject;
    public Transform BarrelObject;
    public Transform Projectile;

    public Transform Muzzle;
    public float MuzzleLifetime = 0.2f;
    public AudioClip MuzzleSFX;

    public bool RequireReloading = false;
    public bool IsShieldUnit = false;

    public bool RotateAllAxis;
    public bool RotateAxisX = true;
    /// <summary>
    /// Fire points used in turn, one per shot. An empty array stops the unit from ever acquiring a
    /// target.
    /// </summary>
    public Transform[] SocketPoint = new Transform[0];
    /// <summary>
    /// Turning speed is RotateSpeed times 10 degrees per second. The default of 10 gives 100
    /// degrees per second.
    /// </summary>
    public float RotateSpeed = 10f;
    /// <summary>
    /// The largest angle, in degrees, between the current aim and the target aim at which Aiming
    /// still reports a lock.
    /// </summary>
    public float AngleTolerance = 5f;

    public int StartingUpgradeLevel = 0;

    public UnitUpgrade[] AvailableUpgrade;

    public GameObject DestroyFX;
    public AudioClip DestroySFX;

    public Transform CenterPoint;
    public LayerMask TargetMask;
    /// <summary>
    /// The line-of-sight rays test TargetMask and ObstacleMask together, so an obstacle hit first
    /// hides the target.
    /// </summary>
    public LayerMask ObstacleMask;

    public GameObject targetObj;
    protected GameObject lastTargetObj;
    protected BaseUnit target;
    /// <summary>
    /// While this is set, Update skips its own target search and firing.
    /// </summary>
    protected Transform extraTarget;
    protected bool targetAvailable;
    bool targetLocked;
    float lastFire;
    int socketIndex;
    protected bool destroyed = false;

    /// <summary>
    /// Each multiplier below 1 is raised to 1, so abilities can only increase a stat. Each setter
    /// writes the raw multiplier.
    /// </summary>
    float attackX { get { return Damage * Mathf.Max(1, attackMultiplier); } set { attackMultiplier = value; } }
    protected float attackRangeX { get { return AttackRange * Mathf.Max(1, attackRangeMultiplier); } set { attackRangeMultiplier = value; } }
    /// <summary>
    /// The multiplier alone, with no base value. Update uses it as the speed at which the fire and
    /// reload timers run down.
    /// </summary>
    float fireRateX { get { return Mathf.Max(1, fireRateMultiplier); } set { fireRateMultiplier = value; } }
    float defenceX { get { return Defence * Mathf.Max(1, defenceMultiplier); } set { defenceMultiplier = value; } }
    /// <summary>
    /// The chance of ignoring a whole hit. A value of 0.25 ignores about a quarter of hits, and
    /// values below 0 count as 0.
    /// </summary>
    float avoidanceX { get { return Mathf.Max(0, avoidanceMultiplier); } set { avoidanceMultiplier = value; } }

    protected int currentAmmo;
    float currentReload;

    /// <summary>
    /// Clamps to the range 0 to TotalHP and shows the fraction on the primary slider. The bar is
    /// green for objects on the "Unit" layer and red otherwise.
    /// </summary>
    public float HP 
    { 
        get
        {
            return CurrentHP;
        }
        set
        {
            CurrentHP = value;
			CurrentHP = Mathf.Clamp (CurrentHP, 0, TotalHP);
			
            float percent = CurrentHP / TotalHP;

            if (unitStat != null)
            {
                unitStat.PrimarySlider.value = percent;
                if (this.gameObject.layer.Equals(LayerMask.NameToLayer("Unit")))
                {
                    unitStat.PrimaryImage.color = Color.green;
                }
                else
                {
                    unitStat.PrimaryImage.color = Color.red;
                }
            }
        } 
    }

    /// <summary>
    /// Holds a count for each ability. It exists only when the game manager's CumulativeAbility is
    /// off, and only then do AddModifier and RemoveModifier use it.
    /// </summary>
    Dictionary<AbilityAttribute, int> activeAbilities;
    float attackMultiplier = 1;
    float attackRangeMultiplier = 1;
    float fireRateMultiplier = 1;
    float defenceMultiplier = 1;
    /// <summary>
    /// Starts at 0 because avoidance is added up, not multiplied.
    /// </summary>
    float avoidanceMultiplier;

    int currentUpgradeLevel;
    /// <summary>
    /// healAmount, spAmount and damageAmount are per-second amounts. Update applies them scaled by
    /// the frame time.
    /// </summary>
    float healAmount;
    float spAmount;
    float damageAmount;
    /// <summary>
    /// Any positive value stops targeting and firing in Update.
    /// </summary>
    protected float stunAmount;
    float lastDamageTime;
    /// <summary>
    /// The sum of the shield-power increments from upgrades applied since Initialize last reset it.
    /// </summary>
    protected float extraSP;

    public virtual float SP
    {
        get { return CurrentSP; }
        set { SetSP(value); }
    }

    public float ExtraSP
    {
        get
        {
            return extraSP;
        }
    }

    /// <summary>
    /// Hides the SP bar object on every change, clamps SP to the range 0 to TotalSP and shows the
    /// fraction on the secondary slider. SPBar is assigned in Initialize, so SP must not be set
    /// before that.
    /// </summary>
    protected void SetSP(float value)
    {
        SPBar.SetActive(false);
        CurrentSP = value;
        CurrentSP = Mathf.Clamp(CurrentSP, 0, TotalSP);

        float percent = CurrentSP / TotalSP;

        if (unitStat != null)
        {
            unitStat.SecondarySlider.value = percent;
            unitStat.SecondaryImage.color = Color.cyan;
        }
    }

    GameObject SPBar;
    RaycastHit rayHit;
    protected StandardUI unitStat;
    protected UIManager uiManager;
    protected GameManager gameManager;

    /// <summary>
    /// Upgrades go up only, and a value below the current level is ignored. The loop stops at the
    /// shorter of the badge images and AvailableUpgrade, yet the level is stored as given. For
    /// example, going from level 0 to level 2 with three upgrades and three badges applies upgrades
    /// 0 and 1, lights badges 0 and 1, and hides badge 2.
    /// </summary>
    public int UpgradeLevel
    {
        set
        {
            if (value < currentUpgradeLevel)
            {
                return;
            }

            for (int index = currentUpgradeLevel; index < unitStat.AltImages.Length && index < AvailableUpgrade.Length; index++)
            {
                if (index < value)
                {
                    Price += AvailableUpgrade[index].UpgradePrice;
                    // TotalHP is raised before HP so that the clamp in the HP setter lets current
                    // health grow by the same amount.
                    TotalHP += AvailableUpgrade[index].HealthUpgrade;
                    HP +=  AvailableUpgrade[index].HealthUpgrade;
                    Damage += AvailableUpgrade[index].DamageUpgrade;
                    AttackRange += AvailableUpgrade[index].RangeUpgrade;
                    // As with health, the total shield is raised before the current SP so the
                    // added points are not clamped away.
                    TotalSP += AvailableUpgrade[index].ShieldPowerUpgrade;
                    SP += AvailableUpgrade[index].ShieldPowerUpgrade;
                    extraSP += AvailableUpgrade[index].ShieldPowerUpgrade;
                    
                    unitStat.AltImages[index].enabled = true;
                }
                else
                {
                    unitStat.AltImages[index].enabled = false;
                }
            }
            currentUpgradeLevel = value;
        }

        get
        {
            return currentUpgradeLevel;
        }
    }

    /// <summary>
    /// Without an assigned CenterPoint, a child object is created at the centre of a renderer's
    /// bounds, or at the unit's own position if it has no renderer. Detection, aiming, the
    /// line-of-sight rays and the destroy effect all measure from this point.
    /// </summary>
    protected virtual void Awake()
    {
        if (CenterPoint == null)
        {

            Renderer bodyRenderer = transform.GetComponent<Renderer>();
            if (bodyRenderer == null)
                bodyRenderer = transform.GetComponentInChildren<Renderer>();
            CenterPoint = new GameObject("Center Point").transform;
            CenterPoint.position = bodyRenderer == null ? transform.position : transform.GetComponentInChildren<Renderer>().bounds.center;
            CenterPoint.parent = this.transform;
        }
        // The unit starts with a full magazine and no reload pending.
        currentAmmo = TotalAmmo;
        currentReload = 0f;
    }

    protected virtual void Start()
    {
        gameManager = GameManager.instance;
        uiManager = UIManager.instance;
    }

    /// <summary>
    /// Creates the stat bar and restores HP, with 0 meaning full health. It turns the shield off
    /// and fills SP, hides every badge, then rebuilds the upgrades from StartingUpgradeLevel. It
    /// also hooks the bar's positioning into the UI update and clears the per-second effects. The
    /// attack, range, fire-rate and defence multipliers are not touched here.
    /// </summary>
    public virtual void Initialize(bool showUnitStatBar = true)
    {
        unitStat = UIManager.instance.CreateUnitStat();
        if (CurrentHP == 0)
        {
			HP = TotalHP;
        }
        else
        {
			HP = Mathf.Clamp (CurrentHP, 0, TotalHP);
        }

        HasShield = false;
        // Must be set before SP is assigned on the next line, because the SP setter hides this
        // object.
        SPBar = unitStat.SecondarySlider.gameObject;
        SP = TotalSP;
        
        for (int index = 0; index < unitStat.AltImages.Length; index++)
        {
            unitStat.AltImages[index].enabled = false;
        }
        // A pooled squad unit is initialised again for each battle: the last battle's upgrades, with their price
        // and shield bonus, are undone, so from level 0 the starting level applies every upgrade below it in order.
        for (int index = 0; index < currentUpgradeLevel && index < unitStat.AltImages.Length && index < AvailableUpgrade.Length; index++)
            Price -= AvailableUpgrade[index].UpgradePrice;
        // Setting the level to 0 lets the UpgradeLevel setter accept StartingUpgradeLevel and run
        // its loop from index 0. The setter adds to extraSP, so extraSP is cleared first.
        currentUpgradeLevel = 0;
        extraSP = 0;
        UpgradeLevel = StartingUpgradeLevel;

        if (!GameManager.instance.CumulativeAbility)
            activeAbilities = new Dictionary<AbilityAttribute, int>();

        // A hidden bar is not subscribed to updateUI, so DestroyUnit's unsubscribe has nothing to
        // remove.
        if (!showUnitStatBar)
        {
            unitStat.gameObject.SetActive(false);
        }
        else if (unitStat != null)
        {
            unitStat.gameObject.SetActive(true);
            UIManager.instance.updateUI += SetUnitUIPosition;
        }

        healAmount = 0;
        spAmount = 0;
        damageAmount = 0;
        stunAmount = 0;
    }

    /// <summary>
    /// Runs only in Play mode and only while HP is above 0. The order is: per-second heal, SP and
    /// damage; shield regeneration; the reload and fire timers; then targeting. Those timers keep
    /// running while the unit is stunned or has an extraTarget.
    /// </summary>
    void Update()
    {
        if (Global.currentMode != GameMode.Play)
            return;
        if (CurrentHP <= 0)
            return;

        if (healAmount != 0)
        {
            HP += healAmount * Time.deltaTime;
        }

        if (spAmount != 0)
        {
            SP += spAmount * Time.deltaTime;
        }

        // Damage over time keeps SP regeneration paused. Without it, the regen delay runs out
        // first, and only then does SP regenerate at SPRegen per second up to TotalSP.
        if (damageAmount != 0)
        {
            ApplyDamage(damageAmount * Time.deltaTime);
        }
        else if (lastDamageTime > 0f)
        {
            lastDamageTime -= Time.deltaTime;
        }
        else if (SP < TotalSP)
        {
            SP += SPRegen * Time.deltaTime;
        }

        // For example, ReloadDuration 1 with a fire-rate multiplier of 2 refills the magazine
        // after 0.5 seconds.
        if (RequireReloading && currentReload > 0f)
        {
            currentReload -= fireRateX * Time.deltaTime;
            if (currentReload <= 0f)
            {
                currentAmmo = TotalAmmo;
            }
        }

        if (lastFire > 0)
            lastFire -= fireRateX * Time.deltaTime;

        if (extraTarget != null)
        {
            return;
        }

        if (stunAmount > 0)
        {
            return;
        }

        if (!targetAvailable)
        {
            // A unit with no target mask, no turret or no sockets never searches for targets.
            if (TargetMask == 0 || TurretObject == null || SocketPoint.Length == 0)
            {
                return;
            }


            if (this.GetComponent<UnitAni>() != null)
                target = null;
            // Candidates are colliders on TargetMask within attackRangeX of the centre point.
            Collider[] hitColliders = Physics.OverlapSphere(CenterPoint.transform.position, attackRangeX, TargetMask);
            for (int i = 0; i < hitColliders.Length; i++)
            {
                BaseUnit hitUnit = hitColliders[i].GetComponent<BaseUnit>();
                Vector3 hitPos;
                // A BaseUnit is aimed at through its CenterPoint, and any other collider through
                // its transform position.
                if (hitUnit != null)
                {
                    hitPos = hitUnit.CenterPoint.transform.position;
                }
                else
                    hitPos = hitColliders[i].transform.position;
                Vector3 toTarget = hitPos - CenterPoint.transform.position;
                // A candidate counts only if the first thing the ray hits is that same collider.
                // The first candidate in the array that passes becomes the target, and it need not
                // be the nearest one.
                if (Physics.Raycast(CenterPoint.transform.position, toTarget, out rayHit, attackRangeX, TargetMask + ObstacleMask) &&
                    rayHit.transform == hitColliders[i].transform)
                {
                    targetObj = hitColliders[i].gameObject;
                    lastTargetObj = targetObj;
                    // This is null when the collider has no BaseUnit. The next frame's tracking
                    // branch then drops the lock again.
                    target = targetObj.GetComponent<BaseUnit>();
                    socketIndex = 0;
                    targetAvailable = true;
                    break;
                }
            }
        }
        else
        {
            // Reading this socket is in range, because acquisition requires SocketPoint to be
            // non-empty.
            Transform socketPos = SocketPoint[socketIndex];

            // A destroyed or missing target ends the lock, and subclasses react in
            // TargetAvailableFalse.
            if (target == null)
            {
                targetAvailable = false;
                TargetAvailableFalse();
            }

            if (targetAvailable && target != null)
            {

                // Aiming turns the turret a step every frame and reports whether the aim is within
                // AngleTolerance.
                targetLocked = Aiming(target.CenterPoint.transform.position);
                Vector3 toTarget = target.CenterPoint.transform.position - CenterPoint.transform.position;
                // If the ray hits nothing within range, the target is dropped. If it hits
                // something other than the target, the lock is kept but the unit holds fire.
                if (Physics.Raycast(CenterPoint.transform.position, toTarget, out rayHit, attackRangeX, TargetMask + ObstacleMask))
                {
                    if (rayHit.transform == target.transform)
                    {
                        // A shot needs all three: the aim locked, the cooldown run out and ammo
                        // left.
                        if (targetLocked && lastFire <= 0f && currentAmmo > 0)
                        {

                            lastFire = FireRate;
                            if (RequireReloading)
                            {
                                currentAmmo--;
                                if (currentAmmo <= 0)
                                {
                                    currentReload = ReloadDuration;
                                }
                            }

                            // A null socket fires nothing. The cooldown and ammo are still spent
                            // and the socket index still advances.
                            if (socketPos != null)
                            {
                                if (Muzzle != null)
                                {
                                    PoolManager.instance.Spawn(Muzzle, socketPos.position, socketPos.rotation, socketPos, MuzzleLifetime);
                                }
                                Shoot(Projectile, socketPos, target, rayHit);
                            }
                            // Sockets are used in turn. With two sockets the shots go 0, 1, 0, 1.
                            socketIndex = (socketIndex + 1) % SocketPoint.Length;
                        }
                    }
                }
                else
                {
                    lastTargetObj = null;
                    targetObj = null;
                    targetAvailable = false;
                    TargetAvailableFalse();
                }

                // A target with no HP left is released here, so the next frame searches for a new
                // one.
                if (target.HP <= 0)
                {
                    targetAvailable = false;
                    TargetAvailableFalse();
                }
            }
        }
    }

    /// <summary>
    /// The base unit never reports itself as broken, and subclasses may override this.
    /// </summary>
    public virtual bool IsBreaked()
    {
        return false;
    }

    protected virtual void TargetAvailableFalse()
    {
    }

    protected virtual void StartShootAni()
    {
    }

    /// <summary>
    /// Takes a projectile from the pool at the socket, not parented to it, and launches it with the
    /// boosted damage attackX, the target unit, the ray's hit point and the combined masks. A
    /// prefab without a Projectile component goes straight back to the pool. The muzzle sound plays
    /// as a 2D sound.
    /// </summary>
    void Shoot(Transform projectilePrefab, Transform socketPos, BaseUnit targetUnit, RaycastHit hit)
    {
        StartShootAni();

        Transform poolObj = PoolManager.instance.Spawn(projectilePrefab, socketPos.position, socketPos.rotation, null);
        Projectile proj = poolObj.GetComponent<Projectile>();

        if (proj != null)
        {
            proj.Launch(socketPos, attackX, targetUnit, hit.point, TargetMask + ObstacleMask);
        }
        else
        {
            PoolManager.instance.Despawn(poolObj);
        }

        if (MuzzleSFX != null && socketPos != null)
        {
            AudioManager.instance.Play2DSoundFX(MuzzleSFX);
        }
    }

    /// <summary>
    /// Has three modes: RotateAllAxis also turns the whole body; without RotateAxisX the turret
    /// aims directly, with the barrel taking the pitch if there is one; otherwise the turret turns
    /// about its vertical axis only. The shared targetRotation uses the target flattened to height
    /// 0 while the centre point keeps its own height.
    /// </summary>
    public virtual bool Aiming(Vector3 targetPos)
    {
        Vector3 targetPosXZ = new Vector3(targetPos.x, 0, targetPos.z);
        Quaternion targetRotation = Quaternion.LookRotation(targetPosXZ - CenterPoint.transform.position);

        if (RotateAllAxis && transform != TurretObject)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, Time.deltaTime * RotateSpeed * 10f);
        }

        if (!RotateAxisX)
        {


            if (BarrelObject != null)
            {
                // The turret takes the flattened rotation while the barrel takes only the local
                // pitch. Both must be within tolerance for a lock.
                TurretObject.rotation = Quaternion.RotateTowards(TurretObject.rotation, targetRotation, Time.deltaTime * RotateSpeed * 10f);
                Quaternion barrelRotation = Quaternion.LookRotation(targetPos - BarrelObject.position);
                Quaternion barrelX = Quaternion.Euler(barrelRotation.eulerAngles.x, 0, 0);

                BarrelObject.localRotation = Quaternion.RotateTowards(BarrelObject.localRotation, barrelX, Time.deltaTime * RotateSpeed * 10f);
                float angleToBarrling = Quaternion.Angle(TurretObject.rotation, targetRotation);
                float angleBarrel = Quaternion.Angle(BarrelObject.localRotation, barrelX);

                return angleToBarrling < AngleTolerance && angleBarrel < AngleTolerance;
            }
            else
            {
                // With no barrel, the turret itself looks straight at the target, pitch included.
                Quaternion toRotation = Quaternion.LookRotation(targetPos - TurretObject.position);
                TurretObject.rotation = Quaternion.RotateTowards(TurretObject.rotation, toRotation, Time.deltaTime * RotateSpeed * 10f);

                float angle = Quaternion.Angle(TurretObject.rotation, toRotation);
                return angle < AngleTolerance;
            }
        }

        Quaternion rotation = Quaternion.RotateTowards(TurretObject.rotation, targetRotation, Time.deltaTime * RotateSpeed * 10f);
        // Zeroing the quaternion's x and z parts keeps only its y and w parts, so the turret keeps
        // no pitch or roll.
        rotation.x = 0;
        rotation.z = 0;
        TurretObject.rotation = rotation;
        
        // The yaw difference is taken across 0/360, so 359 and 1 are 2 degrees apart.
        float angleOfTurret = Mathf.Abs(Mathf.DeltaAngle(TurretObject.rotation.eulerAngles.y, targetRotation.eulerAngles.y));
        return angleOfTurret < AngleTolerance;
    }

    /// <summary>
    /// Turns the turret and barrel back to their local rest rotation and reports when both have
    /// arrived. RotateTowards lands exactly on the target once it is within one step, so the
    /// exact-zero checks do become true.
    /// </summary>
    protected virtual bool ResetTurretRotation()
    {
        TurretObject.localRotation = Quaternion.RotateTowards(TurretObject.localRotation, Quaternion.identity, Time.deltaTime * RotateSpeed * 10f);
        float turretAngle = Quaternion.Angle(TurretObject.localRotation, Quaternion.identity);

        if (BarrelObject != null)
        {
            BarrelObject.localRotation = Quaternion.RotateTowards(BarrelObject.localRotation, Quaternion.identity, Time.deltaTime * RotateSpeed * 10f);
            float barrelAngle = Quaternion.Angle(BarrelObject.localRotation, Quaternion.identity);
            return turretAngle == 0f && barrelAngle == 0f;
        }
        return turretAngle == 0f;
    }

    /// <summary>
    /// Returns at once if the unit is destroyed or the hit is avoided. Any hit on a shielded unit
    /// restarts the regen delay, even when SP is 0. For example, damage 30 with defence 2 and SP
    /// 10: the shield takes 15, SP drops to 0, the 5 left over reaches HP, and HP loses 3.
    /// </summary>
    public virtual void ApplyDamage(float damage)
    {
        if (destroyed)
        {
            return;
        }

        if (avoidanceX > 0 && UnityEngine.Random.Range(0f, 1f) < avoidanceX)
        {
            return;
        }

        if (HasShield)
        {
            lastDamageTime = SPRegenDelay;
        }
        float shieldDamage;

        if (HasShield && SP > 0)
        {
            shieldDamage = damage / defenceX;
            float spLeft;
            SP = spLeft = SP - shieldDamage;
            if (spLeft >= 0f)
            {
                return;
            }
            damage = Mathf.Abs(spLeft);
        }
        
        // Defence is subtracted from HP damage; damage below defence does nothing, it never heals.
        HP -= Mathf.Max(0, damage - defenceX);

        // The destroyed flag makes the rewards, effect and sound happen once. This method does not
        // remove the unit; that is DestroyUnit's job.
        if (HP <= 0 && !destroyed)
        {
            HP = 0;
            destroyed = true;
            UnitAni u_ani = this.GetComponent<UnitAni>();
            if(u_ani != null)
            {
                this.GetComponent<UnitAni>().InitRotate();
                this.GetComponent<UnitAni>().SetRotateStop();
            }

            gameManager.AddGold(GoldReward);
            gameManager.AddDia(DiaReward);
            gameManager.AddFuel(FuelReward);

            if (DestroyFX != null)
            {
                // The destroy effect returns to the pool after its particle system's duration.
                PoolManager.instance.Spawn(DestroyFX.transform, CenterPoint.position, Quaternion.identity, null, DestroyFX.GetComponent<ParticleSystem>().duration);
            }

            if (DestroySFX != null)
            {
                AudioManager.instance.Play2DSoundFX(DestroySFX);
            }

        }
    }

    /// <summary>
    /// Children carrying Despawn go back to the pool before the unit is destroyed, so pooled
    /// effects attached to it are not lost with it. The stat bar and the UI hook are removed as
    /// well.
    /// </summary>
    protected virtual void DestroyUnit()
    {
        Despawn[] poolComps = transform.GetComponentsInChildren<Despawn>();
        for (int index = 0; index < poolComps.Length; index++)
        {
            PoolManager.instance.Despawn(poolComps[index].transform);
        }

        if (unitStat != null)
            Destroy(unitStat.gameObject);

        UIManager.instance.updateUI -= SetUnitUIPosition;
        Destroy(gameObject);

    }

    /// <summary>
    /// With CumulativeAbility off, a repeated ability only raises its count, so its effects apply
    /// once. With it on, every call stacks; for example, an attack multiplier of 1.5 added twice
    /// gives 2.25.
    /// </summary>
    public void AddModifier(AbilityAttribute ability)
    {
        bool applied = false;
        if (!gameManager.CumulativeAbility)
        {
            if (activeAbilities.ContainsKey(ability))
            {
                activeAbilities[ability]++;
                applied = true;
            }
            else
                activeAbilities.Add(ability, 1);
        }
        if (!applied)
        {
            // A multiplier the ability leaves at 0 (or below 1) changes nothing; avoidance adds up from 0.
            attackMultiplier *= Mathf.Max(1, ability.AttackMultiplier);
            attackRangeMultiplier *= Mathf.Max(1, ability.AttackRangeMultiplier);
            fireRateMultiplier *= Mathf.Max(1, ability.FirerateMutilpier);
            defenceMultiplier *= Mathf.Max(1, ability.DefenceMultiplier);
            avoidanceMultiplier += ability.AvoidanceMultiplier;
            healAmount += ability.HealAmount;
            spAmount += ability.SPAmount;
            damageAmount += ability.DamageAmount;
            stunAmount += ability.StunAmount;
        }
    }

    /// <summary>
    /// With CumulativeAbility off, the effects are undone only when the count for this ability
    /// reaches 0. An ability that was never counted also has its effects undone. With
    /// CumulativeAbility on, every call undoes one application.
    /// </summary>
    public void RemoveModifier(AbilityAttribute ability)
    {
        bool applied = false;
        if (!gameManager.CumulativeAbility)
        {
            if (activeAbilities.ContainsKey(ability))
            {
                activeAbilities[ability]--;
                if (activeAbilities[ability] == 0)
                    activeAbilities.Remove(ability);
                else
                    applied = true;
            }
        }
        if (!applied)
        {
            // Removal takes out this ability's share only, so other active abilities keep theirs.
            attackMultiplier /= Mathf.Max(1, ability.AttackMultiplier);
            attackRangeMultiplier /= Mathf.Max(1, ability.AttackRangeMultiplier);
            fireRateMultiplier /= Mathf.Max(1, ability.FirerateMutilpier);
            defenceMultiplier /= Mathf.Max(1, ability.DefenceMultiplier);
            avoidanceMultiplier -= ability.AvoidanceMultiplier;
            healAmount -= ability.HealAmount;
            spAmount -= ability.SPAmount;
            damageAmount -= ability.DamageAmount;
            stunAmount -= ability.StunAmount;
        }
    }
    /// <summary>
    /// Returns -1 once every upgrade has been applied, otherwise the price of the next level.
    /// </summary>
    public int GetUpgradePrice()
    {
        if (currentUpgradeLevel == AvailableUpgrade.Length)
        {
            return -1;
        }
        return AvailableUpgrade[currentUpgradeLevel].UpgradePrice;
    }

    /// <summary>
    /// Previews the stats after the next upgrade: HP, damage, range, then SP, or 0 for a unit
    /// without a shield. The order matches GetRegularStat. Returns null at the last level.
    /// </summary>
    public List<float> GetAllUpgradeStat()
    {
        List<float> upgradeStat = new List<float>();

        if (currentUpgradeLevel == AvailableUpgrade.Length)
        {
            return null; 
        }
        float sp = AvailableUpgrade[currentUpgradeLevel].ShieldPowerUpgrade + TotalSP;

        upgradeStat.Add(AvailableUpgrade[currentUpgradeLevel].HealthUpgrade + TotalHP);
        upgradeStat.Add(AvailableUpgrade[currentUpgradeLevel].DamageUpgrade + Damage);
        upgradeStat.Add(AvailableUpgrade[currentUpgradeLevel].RangeUpgrade + AttackRange);
        // SP is shown only for a shield unit or for a unit whose shield is on.
        upgradeStat.Add(IsShieldUnit ? sp : HasShield ? sp : 0);

        return upgradeStat;
    }

    public List<float> GetRegularStat()
    {
        List<float> regularStat = new List<float>();

        regularStat.Add(TotalHP);
        regularStat.Add(Damage);
        regularStat.Add(AttackRange);
        regularStat.Add(IsShieldUnit ? TotalSP : HasShield ? TotalSP : 0);

        return regularStat;
    }

    /// <summary>
    /// Called on each UIManager updateUI once Initialize has subscribed it, so the bar follows the
    /// unit.
    /// </summary>
    public void SetUnitUIPosition()
    {
        UIManager.instance.PlaceUnitBar(transform.position, unitStat.transform);
    }
}

/// <summary>
/// A resource pickup that floats up and down with its stat bar hidden. Collecting it grants its
/// rewards.
/// </summary>
public class Collectable : BaseUnit
{
    float fHeight = 0.0f;
    float fHeightSpeed = 1.0f;
    Vector3 vOrgPos;

    protected override void Start()
    {
        base.Start();
        // Passing false hides the bar and leaves it unsubscribed from UI updates.
        base.Initialize(false);

        fHeight = 0.0f;
        fHeightSpeed = 1.0f;
        vOrgPos = transform.position;
    }

    /// <summary>
    /// Grants the pickup's gold, diamond and fuel rewards and then destroys it directly, not
    /// through the pool.
    /// </summary>
    public void Collect()
    {
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
        gameManager.AddGold(GoldReward);
        gameManager.AddDia(DiaReward);
        gameManager.AddFuel(FuelReward);

        if (unitStat != null)
            Destroy(unitStat.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Moves the pickup between its starting height and 0.5 above it. The first rise runs at 1 unit
    /// per second and takes 0.5 seconds; after that it moves at 0.5 per second, so each rise or
    /// fall takes 1 second.
    /// </summary>
    public void Update()
    {
		fHeight += fHeightSpeed * Time.deltaTime;

		if(fHeight >= 0.5f)
		{
			fHeight = 0.5f;
			fHeightSpeed = -0.5f;
		}

		if(fHeight <= 0.0f)
		{
			fHeight = 0.0f;
			fHeightSpeed = 0.5f;
		}

		Vector3 vNewPos = transform.position;

		vNewPos.y = vOrgPos.y + fHeight;
		transform.position = vNewPos;
    }
}
