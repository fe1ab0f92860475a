using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the game loads from Resources ("Unit/&lt;index&gt;" for every unit row of the four unit tables),
/// and the ones the battle scene refers to: projectiles, the shield effect, the skills' areas, the pickups,
/// the units the shop lists and the map art ("Map/111001").
/// </summary>
public static class Prefabs
{
	public static readonly string[] UnitTypes = { "knight", "tanker", "healer", "dealer" };
	public static readonly string[] Skills = { "focus", "heal", "fog", "strike", "attrange", "attspeed", "stun", "recharge", "target" };

	public static Transform[] Shots;
	public static Transform Bomb;
	public static Transform ShieldEffect;
	public static Ability[] Abilities;
	public static Collectable[] Collectables;
	public static Unit[] ShopUnits;

	public static void Register()
	{
		effects.Clear();
		Shots = new Transform[] { Projectile("Bullet", ProjecileType.Bullet), Projectile("Missile", ProjecileType.Missile), Projectile("Lighting", ProjecileType.Lighting), Projectile("Laser", ProjecileType.Laser), Projectile("Tesla", ProjecileType.Tesla) };
		Bomb = Projectile("Bomb", ProjecileType.Bomb);
		ShieldEffect = EngineHost.CreatePrefab("ShieldEffect").transform;
		ShieldEffect.gameObject.AddComponent<ParticleSystem>();
		Abilities = new Ability[Skills.Length];
		for (int i = 0; i < Skills.Length; i++)
			Abilities[i] = Ability(Skills[i]);
		Collectables = new Collectable[] { Collectable("Fuel"), Collectable("Gold"), Collectable("Diamond") };
		foreach (string strType in UnitTypes)
		{
			foreach (XmlElement row in Scenes.Rows(strType))
				EngineHost.RegisterPrefab("Unit/" + row.GetAttribute("index"), Unit(strType, row.GetAttribute("index")));
		}
		ShopUnits = new Unit[] { ShopUnit("knight", "Knight_1_1"), ShopUnit("healer", "Healer_5_1") };
		// The stage's map art, which MapInit instantiates: a blank placeholder.
		EngineHost.RegisterPrefab("Map/111001", EngineHost.CreatePrefab("111001"));
	}

	/// <summary>
	/// A unit the battle's shop lists (GameSettings.Units): built as the others, carrying its row's name (iname), icon,
	/// price (sellprice) and the stats the shop shows.
	/// </summary>
	static Unit ShopUnit(string strType, string strIndex)
	{
		Unit unit = Unit(strType, strIndex).GetComponent<Unit>();
		foreach (XmlElement row in Scenes.Rows(strType))
		{
			if (row.GetAttribute("index") != strIndex)
				continue;
			unit.Name = row.GetAttribute("iname");
			unit.Icon = new Sprite();
			unit.Icon.name = row.GetAttribute("icon");
			unit.Price = int.Parse(row.GetAttribute("sellprice"));
			unit.TotalHP = float.Parse(row.GetAttribute("totalhp"));
			unit.Damage = float.Parse(row.GetAttribute("damage"));
			unit.AttackRange = float.Parse(row.GetAttribute("attackrange"));
		}
		return unit;
	}

	/// <summary>
	/// One builder for every unit: on layer "Unit", a kinematic rigidbody on the root (the start gate's trigger), Unit
	/// with its type and the shot of its kind (knight bullet, tanker missile, healer lightning, dealer laser) against
	/// the "Enemy" layer, upgrade steps, and the mech parts; MaterialSwap.
	/// </summary>
	static GameObject Unit(string strType, string strIndex)
	{
		GameObject unit = EngineHost.CreatePrefab(strIndex);
		unit.AddComponent<Rigidbody>().isKinematic = true;
		Unit script = unit.AddComponent<Unit>();
		Mech(script, "Unit", "Enemy");
		script.strUnitType = strType;
		script.Projectile = Shots[System.Array.IndexOf(UnitTypes, strType) % 4];
		script.IsShieldUnit = strType == "tanker";
		script.AvailableUpgrade = new UnitUpgrade[3];
		for (int i = 0; i < 3; i++)
		{
			script.AvailableUpgrade[i] = new UnitUpgrade(i * 100);
			script.AvailableUpgrade[i].HealthUpgrade = i * 20;
			script.AvailableUpgrade[i].DamageUpgrade = i * 5;
			script.AvailableUpgrade[i].ShieldPowerUpgrade = script.IsShieldUnit ? (i + 1) * 10 : 0;
		}
		unit.AddComponent<MaterialSwap>();
		return unit;
	}

	/// <summary>
	/// A mech (squad unit or enemy) on its layer, targeting the other: a collider on the root, the animation with the
	/// clips the mech script plays, a body with a renderer, a turret with its forward mark and socket, muzzle and
	/// destroy effects, and Assault_mech_ani driving the parts.
	/// </summary>
	public static void Mech(BaseUnit script, string strLayer, string strTarget)
	{
		GameObject mech = script.gameObject;
		mech.layer = LayerMask.NameToLayer(strLayer);
		mech.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		Animation animation = mech.AddComponent<Animation>();
		foreach (string strClip in new string[] { "Walk", "Idle", "Rotate_L", "Skill", "Shoot" })
		{
			AnimationClip clip = new AnimationClip();
			clip.name = strClip;
			clip.length = 0.5f;
			animation.AddClip(clip, strClip);
		}
		// The torso turn: the script keeps the clip's time within -1..1 (a full turn either way) and aims by it.
		AnimationClip turn = animation["Rotate_L"].clip;
		turn.length = 1;
		turn.wrapMode = animation["Rotate_L"].wrapMode = WrapMode.Loop;
		turn.SetCurve("Turret", typeof(Transform), "localEulerAngles.y", AnimationCurve.Linear(-1, -360, 1, 360));
		GameObject body = Scenes.Child(mech.transform, "Body");
		body.AddComponent<MeshRenderer>();
		GameObject turret = Scenes.Child(mech.transform, "Turret");
		turret.transform.localPosition = new Vector3(0, 1, 0);
		Transform forward = Scenes.Child(turret.transform, "Forward").transform;
		forward.localPosition = new Vector3(0, 0, 1);
		Transform socket = Scenes.Child(turret.transform, "Socket").transform;
		socket.localPosition = new Vector3(0, 0, 1.2f);
		script.TurretObject = turret.transform;
		script.SocketPoint = new Transform[] { socket };
		script.TargetMask = LayerMask.GetMask(strTarget);
		script.Muzzle = Effect("Muzzle");
		script.DestroyFX = Effect("Explosion").gameObject;
		script.AvailableUpgrade = new UnitUpgrade[0];
		if (script is Unit)
			((Unit)script).fowardObj = forward;
		else if (script is EnemyUnit)
			((EnemyUnit)script).fowardObj = forward;
		Assault_mech_ani ani = mech.AddComponent<Assault_mech_ani>();
		ani.lowerBodys = new Transform[] { body.transform };
		ani.upperBodys = new Transform[] { turret.transform };
		ani.attackWeapons = new Transform[] { socket };
		ani.skillWeapons = new Transform[] { socket };
		ani.skillSockets = new Transform[] { socket };
		ani.skillMuzzle = script.Muzzle;
	}

	/// <summary>A particle effect (muzzle flash, impact, explosion) that the pool spawns for a while.</summary>
	public static Transform Effect(string strName)
	{
		GameObject effect;
		if (!effects.TryGetValue(strName, out effect))
		{
			effect = EngineHost.CreatePrefab(strName);
			effect.AddComponent<ParticleSystem>();
			Scenes.Sprite(effect.transform, "Sprite").spriteName = strName.ToLower();
			effects[strName] = effect;
		}
		return effect.transform;
	}

	static System.Collections.Generic.Dictionary<string, GameObject> effects = new System.Collections.Generic.Dictionary<string, GameObject>();

	/// <summary>A shot of each kind: bullets, lightning and tesla hit at launch, a laser draws its beam, missiles home, bombs fall and splash.</summary>
	static Transform Projectile(string strName, ProjecileType type)
	{
		GameObject shot = EngineHost.CreatePrefab(strName);
		Scenes.Sprite(shot.transform, "Sprite").spriteName = strName.ToLower();
		Projectile projectile = shot.AddComponent<Projectile>();
		projectile.type = type;
		projectile.Timeout = 5;
		projectile.Velocity = 20;
		projectile.MissileRadius = 1;
		projectile.ImpactFX = Effect("Impact").gameObject;
		if (type == ProjecileType.Missile || type == ProjecileType.Bomb)
			projectile.TrailRender = shot.AddComponent<TrailRenderer>();
		projectile.Homing = type == ProjecileType.Missile;
		projectile.HomingSpeed = 10;
		projectile.ExplosionRadius = type == ProjecileType.Bomb ? 3 : 0;
		if (type == ProjecileType.Laser)
			projectile.LineRender = shot.AddComponent<LineRenderer>();
		if (type == ProjecileType.Tesla)
		{
			GameObject bolt = Scenes.Child(shot.transform, "Bolt");
			bolt.AddComponent<LineRenderer>().material = new Material((Shader)null);
			Tesla tesla = bolt.AddComponent<Tesla>();
			tesla.lineRenderer = bolt.GetComponent<LineRenderer>();
			GameObject spark = EngineHost.CreatePrefab("Spark");
			ParticleSystem particles = spark.AddComponent<ParticleSystem>();
			particles.loop = false;
			particles.startLifetime = 0.2f;
			spark.AddComponent<EmitterDel>();
			tesla.explosion = new Transform[] { spark.transform };
			tesla.sectionsPerBranch = 4;
			tesla.lightningFrequency = 20;
			tesla.lifeAfterOff = 0.1f;
			// The bolt lives as long as its pooled shot: the effect destroys itself once its life runs out.
			tesla.life = Mathf.Infinity;
			// Its end: 10 ahead, where Projectile's z scale (a tenth of the beam's length) puts it on the hit point.
			tesla.tTarget = Scenes.Child(shot.transform, "End").transform;
			tesla.tTarget.localPosition = new Vector3(0, 0, 10);
			projectile.Timeout = 0.5f;
		}
		return shot.transform;
	}

	/// <summary>A skill: its area (ActiveAbility with a filled image and a particle object) and the layer it acts on.</summary>
	static Ability Ability(string strSkill)
	{
		GameObject area = EngineHost.CreatePrefab("Ability_" + strSkill);
		area.AddComponent<RectTransform>();
		ActiveAbility active = area.AddComponent<ActiveAbility>();
		active.PrimaryImage = Scenes.Child(area.transform, "Fill").AddComponent<Image>();
		active.PrimaryObject = Scenes.Child(area.transform, "Particle");
		active.PrimaryObject.AddComponent<ParticleSystem>();
		Ability ability = new Ability();
		ability.AbilityName = strSkill;
		ability.AbilityAttribute.ActiveAbilityUI = area;
		bool bEnemy = strSkill == "strike" || strSkill == "target" || strSkill == "stun";
		ability.AbilityAttribute.AffectedLayer = LayerMask.GetMask(bEnemy ? "Enemy" : "Unit");
		if (strSkill == "strike" || strSkill == "target")
			ability.skillProjectile = Bomb.gameObject;
		return ability;
	}

	/// <summary>A pickup: Collectable with a collider for the tap (GameManager.Update's ray).</summary>
	static Collectable Collectable(string strName)
	{
		GameObject pickup = EngineHost.CreatePrefab(strName);
		pickup.AddComponent<SphereCollider>().radius = 1;
		Scenes.Sprite(pickup.transform, "Sprite").spriteName = strName.ToLower();
		Collectable collectable = pickup.AddComponent<Collectable>();
		collectable.DiaReward = strName == "Diamond" ? 5 : 0;
		collectable.AvailableUpgrade = new UnitUpgrade[0];
		return collectable;
	}
}
