/*
 * Drives a player unit on top of BaseUnit. Initialize reads each stat from XML rows found by
 * strUnitType and the object's name, adds a saved per-level bonus for some types, fills the skill
 * settings from the skill row and a GameSettings ability template, and hides the model until it
 * enters a StartGate trigger. Each fixed step slides any local offset back to zero and turns
 * toward a pending skill target, starting the skill once aimed. IsBreaked casts along the
 * direction of travel to halt both units on contact. Shield visuals follow SP through the SP
 * setter, and Reverse brings a destroyed unit back.
 */
using UnityEngine;
using System.Globalization;

public class Unit : BaseUnit
{
    /// <summary>
    /// Skill settings written by Initialize and AddSkillAmount from the skill row named by this
    /// unit's skillindex column.
    /// </summary>
    public AbilityAttribute AbilityAttribute;
    /// <summary>
    /// Set to 0 by Initialize; skill_Delay_Max receives the skill's cooltime at the same time.
    /// </summary>
    public float skill_Delay;
    /// <summary>
    /// Initialize overwrites this from the keptalive column, where 1 means true and any other
    /// integer false, so the inspector value does not last past setup.
    /// </summary>
    [Tooltip("Used for escort objective")]
    public bool MustBeKeptAlive; // INFO FOR LEVEL DESIGNERS: Lose the level when this unit dies

	/// <summary>
	/// Pooled shield effect parented to this unit, or null when none is shown; the null checks in
	/// the SP setter and ActivateShield keep a second one from being spawned.
	/// </summary>
	private Transform ShieldEffect;
    /// <summary>
    /// Together with TurretObject this gives the facing that Aiming turns toward the target.
    /// </summary>
    public Transform fowardObj;
    public Transform cameraPos;
    /// <summary>
    /// Names the XML table read for every stat and picks which stats get a level bonus; the values
    /// compared against are tanker, dealer, healer and knight.
    /// </summary>
    public string strUnitType;
    /// <summary>
    /// Initialize resets this to 1.
    /// </summary>
    public float speed = 1f;
    public float skill_Delay_Max = 1f; 
    public bool IsSellable = true;
    /// <summary>
    /// Position recorded by the last IsBreaked call that hit no unit; its difference to the current
    /// position gives the ray direction.
    /// </summary>
    public Vector3 oldPos = Vector3.zero;

    /// <summary>
    /// Reading returns CurrentSP; writing stores through SetSP and then matches the shield effect
    /// to it: SP at or below zero removes the effect, while positive SP with HasShield set spawns
    /// one if none exists.
    /// </summary>
    public override float SP { 
        get {
            return CurrentSP;
        }
        set { 
            SetSP(value); 
            if (value <= 0) 
                DespawnShield(); 
            else if (HasShield && ShieldEffect == null)
                ShieldEffect = PoolManager.instance.Spawn(GameManager.instance.ShieldEfect, transform.position, Quaternion.identity, transform);
        }
    }

    /// <summary>
    /// Order matters: base.Initialize runs first, then stats are read. Each int.Parse or
    /// float.Parse throws if the requested column is missing or not a number, which stops setup
    /// part way.
    /// </summary>
    public override void Initialize(bool showUnitStatBar = true)
    {
        base.Initialize(showUnitStatBar);

        // reset variables
        gameManager = GameManager.instance;
        uiManager = UIManager.instance;
		string strStatValue = "";

		// Saved level under the unit-level key plus the object name; units never saved read 0 and
		// keep base stats.
		int iLevel = PlayerPrefs.GetInt( GameData.SAVE_KEY_UNITLEVEL_  + gameObject.name, 0);
		// HP bonus per level: tanker +10, dealer and healer +1, other types none. A tanker with
		// totalhp 200 at level 3 gets 230. The sum goes back to text and is parsed again below.
		if (strUnitType.Equals("tanker"))
			strStatValue ="" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"totalhp")) + 10 * iLevel);
		else if (strUnitType.Equals("dealer"))
			strStatValue ="" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"totalhp")) + iLevel);
		else if (strUnitType.Equals("healer"))
			strStatValue ="" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"totalhp")) + iLevel);
		else
			strStatValue ="" + AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"totalhp");

		// HP and TotalHP start equal; HP is set to TotalHP once more at the end.
		HP = TotalHP = int.Parse(strStatValue);

		strStatValue ="";
		strStatValue ="" + AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"totalsp");

		// Goes through the SP setter, so the shield effect is matched to the new value here.
		SP = TotalSP = int.Parse(strStatValue);

        SPRegen = int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"spregen"));
        
        // upgrade level
        UpgradeLevel = StartingUpgradeLevel;

        // The unit row's skillindex names a row in the skill table; that row's skilltype1 chooses
        // the branch in AddSkillAmount and value1 gives its amount.
        this.AbilityAttribute.skillName = AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"skillindex"); 
        string strSkillType = AutoXmlParser.Instance.getAttributeFind("skill", "index", this.AbilityAttribute.skillName,"skilltype1");
        AddSkillAmount(this.AbilityAttribute.skillName, strSkillType, "value1");


        this.AbilityAttribute.Duration = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", this.AbilityAttribute.skillName, "duration"), CultureInfo.InvariantCulture);
        this.AbilityAttribute.skillDelay = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", this.AbilityAttribute.skillName, "cooltime"), CultureInfo.InvariantCulture);
        // The skill starts with no delay; skill_Delay_Max carries the cooltime.
        skill_Delay = 0f;
        skill_Delay_Max = this.AbilityAttribute.skillDelay;
        this.AbilityAttribute.skillConsume = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", this.AbilityAttribute.skillName, "spconsume"), CultureInfo.InvariantCulture);

        float fRange = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", this.AbilityAttribute.skillName, "range"), CultureInfo.InvariantCulture);
        // The single range value is used for both axes, so range 4 gives an AbilitySize of (4,4).
        this.AbilityAttribute.AbilitySize = new Vector2(fRange, fRange);

        // Starts the walk animation through UnitAni, which must be on the same object.
        gameObject.GetComponent<UnitAni>().SetWalk();

        strStatValue = "";

		// Damage bonus per level: knight +2, dealer and healer +1, others none, so a tanker gets
		// no damage bonus. A knight with damage 10 at level 3 reaches 16. The bonus branches use
		// int.Parse, so their damage column must be a whole number, while the last branch accepts
		// decimals.
		if (strUnitType.Equals("knight"))
			strStatValue ="" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"damage"))+iLevel * 2); 
		else if (strUnitType.Equals("dealer"))
			strStatValue ="" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"damage"))+iLevel); 
		else if (strUnitType.Equals("healer"))
			strStatValue ="" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"damage"))+iLevel); 
		else
			strStatValue ="" + AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"damage"); 
		Damage = float.Parse(strStatValue, CultureInfo.InvariantCulture);

		strStatValue ="";

		// Only tankers gain defence, +1 per level.
		if (strUnitType.Equals("tanker"))
			strStatValue ="" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"defense"))+iLevel); 
		else
			strStatValue ="" + AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"defense"); 
		Defence = float.Parse(strStatValue, CultureInfo.InvariantCulture);

		strStatValue ="";
		strStatValue ="" + AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"attackrange"); 
		AttackRange = float.Parse(strStatValue, CultureInfo.InvariantCulture);  
		FireRate = float.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"firerate"), CultureInfo.InvariantCulture); 
        TotalAmmo = int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"totalammo"));
        speed = 1.0f;
        
		// 1 turns reloading on; any other integer turns it off.
		int iRequireReloading = int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"requirereloading"));
		if(iRequireReloading == 1) 
			RequireReloading = true;
		else 
        	RequireReloading = false;

		ReloadDuration = float.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"reloadduration"), CultureInfo.InvariantCulture); 
		TotalAmmo = int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"totalammo")); 
		int iKeptAlive = int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index",gameObject.name,"keptalive"));
		if(iKeptAlive == 1)
			MustBeKeptAlive = true;
		else
			MustBeKeptAlive = false;

        
        // All mesh renderers and the stat bar start hidden; OnTriggerEnter shows them again when
        // the unit enters a StartGate trigger.
        SkinnedMeshRenderer[] meshRenderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < meshRenderers.Length; i++)
			meshRenderers[i].enabled = false;

        MeshRenderer[] meshRenderers2 = transform.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < meshRenderers2.Length; i++)
			meshRenderers2[i].enabled = false;
		
		if(unitStat != null)
			unitStat.gameObject.SetActive(false);
		

		// The collider is turned on so the unit still takes part in triggers and raycasts while
		// hidden.
		GetComponent<BoxCollider>().enabled = true;

        // reset variables
        target = null;
        // Clears targets and death state left from any earlier use of this object.
        extraTarget = null;
        HP = TotalHP;
        destroyed = false;
        GoldReward = DiaReward = FuelReward = 0;
    }

    void InitRotate()
    {
        SendMessage("InitRotate");
        SendMessage("SetRotateStop");
    }
    /// <summary>
    /// Copies layer, UI and collectable settings from a fixed GameSettings.Abilities template
    /// chosen by skill type, reads that type's amount from the strKey column of the skill row, and
    /// sets the icon name. Template indices run focus 0, heal 1, fog 2, strike 3, attrange 4,
    /// attspeed 5, stun 6, recharge 7, target 8. A type matching no case leaves AbilityAttribute
    /// unchanged.
    /// </summary>
    void AddSkillAmount( string _strSkillIndex,string _strSkillType ,string strKey)
    {
        switch(_strSkillType)
        {
            case "focus":
                Ability ability_focus = GameManager.instance.GameSettings.Abilities[0];
                this.AbilityAttribute.AffectedLayer = ability_focus.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_focus.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_focus.AbilityAttribute.AbilityCollectable;
                this.AbilityAttribute.AttackMultiplier = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "FOCUS";
                break;
            case "strike":
                Ability ability_strike = GameManager.instance.GameSettings.Abilities[3];
                this.AbilityAttribute.AffectedLayer = ability_strike.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_strike.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_strike.AbilityAttribute.AbilityCollectable;
                // Strike and target skills also hand the template's projectile to UnitAni for
                // firing.
                GetComponent<UnitAni>().skillProjectile = ability_strike.skillProjectile.transform;
                this.AbilityAttribute.DamageAmount = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "STRIKE";
                break;
            case "target":
                Ability ability_target = GameManager.instance.GameSettings.Abilities[8];
                this.AbilityAttribute.AffectedLayer = ability_target.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_target.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_target.AbilityAttribute.AbilityCollectable;
                GetComponent<UnitAni>().skillProjectile = ability_target.skillProjectile.transform;
                this.AbilityAttribute.DamageAmount = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "TARGET";
                break;
            case "fog":
                Ability ability_fog = GameManager.instance.GameSettings.Abilities[2];
                this.AbilityAttribute.AffectedLayer = ability_fog.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_fog.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_fog.AbilityAttribute.AbilityCollectable;
                // The fog type sets a defence multiplier and shows the DEFENCE icon.
                this.AbilityAttribute.DefenceMultiplier = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "DEFENCE";
                break;
            case "heal":
                Ability ability_heal = GameManager.instance.GameSettings.Abilities[1];
                this.AbilityAttribute.AffectedLayer = ability_heal.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_heal.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_heal.AbilityAttribute.AbilityCollectable;
                this.AbilityAttribute.HealAmount = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "HEAL";
                break;
            case "recharge":
                Ability ability_recharge = GameManager.instance.GameSettings.Abilities[7];
                this.AbilityAttribute.AffectedLayer = ability_recharge.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_recharge.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_recharge.AbilityAttribute.AbilityCollectable;
                this.AbilityAttribute.SPAmount = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "RECHARGE";
                break;
            case "attrange":
                Ability ability_rang = GameManager.instance.GameSettings.Abilities[4];
                this.AbilityAttribute.AffectedLayer = ability_rang.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_rang.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_rang.AbilityAttribute.AbilityCollectable;
                this.AbilityAttribute.AttackRangeMultiplier = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "RANGE";
                break;
            case "attspeed":
                Ability ability_attspeed = GameManager.instance.GameSettings.Abilities[5];
                this.AbilityAttribute.AffectedLayer = ability_attspeed.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_attspeed.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_attspeed.AbilityAttribute.AbilityCollectable;
                this.AbilityAttribute.FirerateMutilpier = float.Parse(AutoXmlParser.Instance.getAttributeFind("skill", "index", _strSkillIndex, strKey), CultureInfo.InvariantCulture);
                this.AbilityAttribute.iconName = "ATTSPEED";
                break;
            case "stun":
                Ability ability_stun = GameManager.instance.GameSettings.Abilities[6];
                this.AbilityAttribute.AffectedLayer = ability_stun.AbilityAttribute.AffectedLayer;
                this.AbilityAttribute.ActiveAbilityUI = ability_stun.AbilityAttribute.ActiveAbilityUI;
                this.AbilityAttribute.AbilityCollectable = ability_stun.AbilityAttribute.AbilityCollectable;
                // Stun uses a fixed 0.5 and does not read strKey.
                this.AbilityAttribute.StunAmount = 0.5f;
                this.AbilityAttribute.iconName = "STUN";
                break;
        }
    }

    /// <summary>
    /// Set when IsBreaked stops this unit on another unit; ReleaseCollision clears it once ColedObj
    /// is empty.
    /// </summary>
    public bool bIsCollision = false;
    /// <summary>
    /// Unit hit by the latest IsBreaked ray; set to null when that ray hits nothing, which lets
    /// ReleaseCollision finish.
    /// </summary>
    public GameObject ColedObj = null;
    /// <summary>
    /// While true, FixedUpdate slides the local position back to the parent's origin.
    /// </summary>
    public bool IsOffsetMove = false;

    void FixedUpdate()
    {
        if (IsOffsetMove)
        {
            // Moves 8 units per second toward the local origin and snaps when the rest fits in one
            // step. At a distance of 0.1 with a 0.02 step the move would be 0.16, so it snaps to
            // zero, clears the flag and returns, skipping the checks below for that frame.
            float fMoveSpeed = 8f;
            float distance = transform.localPosition.magnitude;
            if (distance <= fMoveSpeed * Time.deltaTime)
            {
                transform.localPosition = Vector3.zero;
                IsOffsetMove = false;
                return;
            }

            
            Vector3 dir = transform.localPosition.normalized;
            transform.localPosition -= dir * fMoveSpeed * Time.deltaTime;
        }
        // With no target, ResetRotation is sent every fixed step using RotateSpeed.
        if (target == null)
            gameObject.SendMessage("ResetRotation", RotateSpeed);
        // Aiming both turns the unit and reports alignment; the skill starts only once aligned,
        // and extraTarget is cleared so each StartSkillAni call fires one skill.
        if (extraTarget != null && Aiming(extraTarget.position))
        {
            gameObject.SendMessage("StartSkill");
            extraTarget = null;
        }
    }

    /// <summary>
    /// Casts a ray of length 4 from CenterPoint along the move since oldPos. On hitting a BaseUnit,
    /// both units go idle, ReleaseCollision is queued for one second later, and true is returned
    /// without updating oldPos. A hit on something without BaseUnit, or no hit, returns false and
    /// records the current position; only a miss clears ColedObj.
    /// </summary>
    public override bool IsBreaked()
    {
        RaycastHit hit;

        Vector3 vecCheck = (transform.position - oldPos).normalized;

        if (Physics.Raycast(CenterPoint.transform.position, vecCheck, out hit, 3.0f + 1f, TargetMask + ObstacleMask))
        {
            BaseUnit hitUnit = hit.transform.gameObject.GetComponent<BaseUnit>();
            if (hitUnit != null)
            {
                bIsCollision = true;
                ColedObj = hitUnit.gameObject;

                UnitAni another_unitAni = hitUnit.GetComponent<UnitAni>();
                if (another_unitAni != null)
                    another_unitAni.GetComponent<UnitAni>().SetIdle();
                GetComponent<UnitAni>().SetIdle();
                Invoke("ReleaseCollision",1f);
                return true;
            }


		}else
		{
			ColedObj = null;
		}

        oldPos = transform.position;

        return false;
    }

    /// <summary>
    /// Always reports true to the base class without turning anything here.
    /// </summary>
    protected override bool ResetTurretRotation()
    {
        return true;
    }
    public override void ApplyDamage(float damage)
	{
        // Once destroyed is set, further damage is ignored so the death steps do not run twice.
        if (destroyed)
            return;
        

        base.ApplyDamage(damage);
        // if object is destroyed
        if (HP <= 0)
        {
            // lose the level if unit is required alive
            if (MustBeKeptAlive && gameManager.LevelObjective == Objective.Escort)
                gameManager.LevelEnd(false);

            // lose 1 unit slot
            PathNavigation.instance.ShiftUnitUp(this);

            // show game end camera
            gameManager.RefocusCameraOnUnit(false);

            // despawn shield
            DespawnShield();

            // update shield if remaining unit is a shield
            if (IsShieldUnit)
                gameManager.SetupShield();

            // check total unit count
            gameManager.CheckTotalUnits();

            // destroy unit
            DestroyUnit();
        }
	}
    /// <summary>
    /// Starts the shoot animation by name on the object's components.
    /// </summary>
    protected override void StartShootAni()
    {
        SendMessage("StartShoot");
    }
    /// <summary>
    /// Only stores the target; FixedUpdate starts the skill once Aiming reports the unit faces it.
    /// </summary>
    public void StartSkillAni(Transform _skillTarget)
    {
        Debug.Log("Unit.cs 341 StartSkillAni _skillTarget=" + _skillTarget);
        extraTarget = _skillTarget;
    }

    /// <summary>
    /// An active call with no effect spawns one; every other call despawns it, including an active
    /// call when one already exists, after which the closing SP = SP runs the setter and spawns it
    /// again if SP is positive. For units that are not shield units, the previous bonus in
    /// this.extraSP is taken off TotalSP and the new one added, with CurrentSP rescaled by the
    /// ratio taken before; passing extraSP 0 removes the bonus.
    /// </summary>
    public void ActivateShield(bool active, float extraSP = 0)
    {
        // instantiate and despawn shield
        if (active && ShieldEffect == null)
        {
            ShieldEffect = PoolManager.instance.Spawn(GameManager.instance.ShieldEfect, transform.position, Quaternion.identity, transform);
        }
        else
        {
            DespawnShield();

        }

        if (IsShieldUnit == false)
        {
			// keep the current SP ratio of the shield
			float spRatio = CurrentSP / TotalSP;
			TotalSP -= this.extraSP;

			// increase SP by shield sp
			TotalSP += extraSP;
			
			// current sp x shield effect increase
			CurrentSP = TotalSP*spRatio;
			this.extraSP = extraSP;
        }
        HasShield = active;
        SP = SP;
    }
    /// <summary>
    /// Returns the effect to the pool and clears the reference, so calls with no effect do nothing.
    /// </summary>
    void DespawnShield()
    {
        if (ShieldEffect != null)
        {
            PoolManager.instance.Despawn(ShieldEffect);
            ShieldEffect = null;
        }
    }
    /// <summary>
    /// Brings a destroyed unit back: shows renderers and stat bar, resets rotation and HP, clears
    /// destroyed, re-sorts path order, icons and camera, and restores the Unit layer. Shield state
    /// and SP are left as they were.
    /// </summary>
    public
    void Reverse()
    {
        SkinnedMeshRenderer[] meshRenderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < meshRenderers.Length; i++)
			meshRenderers[i].enabled = true;
        
        MeshRenderer[] meshRenderers2 = transform.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < meshRenderers2.Length; i++)
			meshRenderers2[i].enabled = true;
		
		if(unitStat != null)
			unitStat.gameObject.SetActive(true);
		

		// reset variables
		GetComponent<UnitAni>().InitRotate();
        target = null;
        HP = TotalHP;
        destroyed = false;


        PathNavigation.instance.SortUnits();
        UIManager.instance.ReorderUnitIcon();
        gameManager.RefocusCameraOnUnit(false);
        gameObject.layer = LayerMask.NameToLayer("Unit"); // add unit back to layer
    }

    /// <summary>
    /// Returns child effects carrying a Despawn component to the pool, hides the model and stat
    /// bar, moves the unit out of its path slot, reorders icons, vibrates and stops this
    /// component's coroutines. The GameObject stays active and its collider stays on.
    /// </summary>
    protected override void DestroyUnit()
    {
        Despawn[] effects = transform.GetComponentsInChildren<Despawn>();
        for (int i = 0; i < effects.Length; i++)
            PoolManager.instance.Despawn(effects[i].transform);


        SkinnedMeshRenderer[] meshRenderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
            meshRenderers[i].enabled = false;

        MeshRenderer[] meshRenderers2 = transform.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers2.Length; i++)
            meshRenderers2[i].enabled = false;

        if (unitStat != null)
            unitStat.gameObject.SetActive(false);
		

		PathNavigation.instance.ShiftUnitUp(this);
        UIManager.instance.ReorderUnitIcon();

        AudioManager.instance.Vibrate();

		StopAllCoroutines();
	}

	/// <summary>
	/// The value comes from UnitValue after removal, so it reflects the HP the unit had when sold.
	/// </summary>
	public int SellUnit()
	{
		DestroyUnit();
        DespawnShield();
        return UnitValue();		
	}
	
	/// <summary>
	/// Price scaled by the share of HP left, truncated by the int cast; a unit at full HP returns
	/// its whole Price.
	/// </summary>
	public int UnitValue()
	{
        return (int)(Price * (HP / TotalHP));
	}
	void OnTriggerEnter(Collider other)
	{
		// Dead units stay hidden even if they reach a gate.
		if(HP <= 0)
			return;
			
		if (LayerMask.LayerToName (other.gameObject.layer).Equals ("StartGate")) {
			SkinnedMeshRenderer[] meshRenderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
			for (int i = 0; i < meshRenderers.Length; i++)
				meshRenderers[i].enabled = true;
			
			MeshRenderer[] meshRenderers2 = transform.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < meshRenderers2.Length; i++)
				meshRenderers2[i].enabled = true;
			
			if(unitStat != null)
				unitStat.gameObject.SetActive(true);
		}

	}
    /// <summary>
    /// Checks every second while ColedObj is set, then clears the collision flag and resumes the
    /// walk animation.
    /// </summary>
    void ReleaseCollision()
    {
        if(ColedObj != null)
        {
            Invoke("ReleaseCollision", 1f);
            return;
        }
        bIsCollision = false;
        this.gameObject.GetComponent<UnitAni>().SetWalk();
    }

    /// <summary>
    /// Turns the turret toward targetPos by sending SetRotate and returns true once the unit faces
    /// it.
    /// </summary>
    public override bool Aiming(Vector3 targetPos)
    {
        
        // The target's height is dropped to 0, while the unit's own position keeps its height.
        Vector3 tmpTarget = new Vector3(targetPos.x, 0, targetPos.z);
        Vector3 relativePoint = tmpTarget - transform.position;

        Vector3 forward = (fowardObj.position - TurretObject.transform.position).normalized;
        
        
        float dirNum = 0;
        // Cross(forward, up) points to -X when forward is +Z, so fRight < fLeft means the target
        // lies on the +X side of the facing, which gives a positive turn.
        Vector3 right =  Vector3.Cross(forward, Vector3.up);
        Vector3 left = right * -1;
        
        float dir = Vector3.Dot(forward, relativePoint.normalized);
        
        float fRight = Vector3.Dot(right, relativePoint.normalized);
        float fLeft = Vector3.Dot(left, relativePoint.normalized);
        
        // Clamps the shared RotateSpeed field to at most 1, which lasts beyond this call.
        if (RotateSpeed > 1)
            RotateSpeed = 1;

        // A dot product above 0.95, within about 18 degrees, counts as aimed and stops turning.
        if(dir > 0.95f)
            dirNum = 0;
        else if(fRight < fLeft)
            dirNum = RotateSpeed;//right;
        else if(fRight > fLeft)
            dirNum = -RotateSpeed;//left;
        
        if(dirNum != 0)
            gameObject.SendMessage("SetRotate", dirNum);
        else
            gameObject.SendMessage("SetRotate", 0.0f);
        
        return dirNum == 0;
    }
}
