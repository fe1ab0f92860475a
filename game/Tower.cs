/*
 * Sets up a static turret from XML on Start. When HP reaches zero, it updates the destroy
 * objective, may drop a collectable and destroys itself. The last eight characters of the object
 * name are the data key, and the first of them picks the table: '9' for turret, '8' for
 * destroyedturret.
 */
using UnityEngine;
using System.Globalization;

public class Tower : BaseUnit
{
	[Range(0f, 1f)]
	public float dropProb;
	public Collectable dropItem;
	public int dropSize;

	public bool MustBeDestroyed;

	protected override void Start()
	{
		base.Start();
		base.Initialize(true);
		string _unitType = string.Empty;
		string _towerIndex = string.Empty;

		_towerIndex = gameObject.name.Substring(gameObject.name.Length - 8);
		if (_towerIndex[0] == '9')
		{
			_unitType = "turret";
		}
		else if (_towerIndex[0] == '8')
		{
			_unitType = "destroyedturret";
		}

		HP = TotalHP = int.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "totalhp"));
		// SP and TotalSP are forced to zero, since the table supplies no value for them.
		SP = TotalSP = 0.0f;
		Damage = float.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "damage"), CultureInfo.InvariantCulture);
		AttackRange = float.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "attackrange"), CultureInfo.InvariantCulture);
		FireRate = float.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "firerate"), CultureInfo.InvariantCulture);
		int _reqReloading = int.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "requirereloading"));
		// Unlike EnemyUnit, a value other than 1 leaves RequireReloading as it was rather than
		// setting it false.
		if (_reqReloading == 1)
		{
			RequireReloading = true;
		}
		ReloadDuration = float.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "reloadduration"), CultureInfo.InvariantCulture);
		TotalAmmo = int.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "totalammo"));
		currentAmmo = TotalAmmo;
		int _mustDestroy = int.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "destroyed"));
		// As in EnemyUnit, the table can only switch MustBeDestroyed on, never off.
		if (_mustDestroy == 1 && !MustBeDestroyed)
		{
			MustBeDestroyed = true;
		}

		// Paired with the decrement in ApplyDamage when the tower dies.
		if (MustBeDestroyed && gameManager.LevelObjective == Objective.Destroy)
		{
			gameManager.TotalObjectsToDestroy++;
			UIManager.instance.CreateIndicator(transform, Color.red);
		}

		GoldReward = 0;
		DiaReward = 0;
		FuelReward = 0;
		string dropElement = AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "dropelement");
		switch (dropElement)
		{
			case "gold":
				GoldReward = int.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "dropsize"));
				break;
			case "fuel":
				FuelReward = int.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "dropsize"));
				break;
			case "diamond":
				DiaReward = int.Parse(AutoXmlParser.Instance.getAttributeFind(_unitType, "idataindex", _towerIndex, "dropsize"));
				break;
			default:
				//nothing
				break;
		}
	}

	public override void ApplyDamage(float damage)
	{
		// Returning once destroyed is set keeps the counter decrement and the drop from happening
		// twice.
		if (destroyed)
			return;

		base.ApplyDamage(damage);

		if (HP <= 0.0f)
		{
			if (MustBeDestroyed && gameManager.LevelObjective == Objective.Destroy)
			{
				gameManager.TotalObjectsToDestroy--;
			}

			// Random.value lies in [0, 1], so dropProb 0.25 drops on about a quarter of deaths and
			// 0 never drops.
			if (dropItem != null && Random.value < dropProb)
				GameManager.instance.SpawnCollectable(dropItem, transform.position);

			DestroyUnit();
		}
	}

}
