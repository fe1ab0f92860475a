/*
 * A trigger sphere that applies an ability's modifier to units inside it: colliders on the
 * ability's affected layers are tracked on entry and exit, and any BaseUnit among them gains or
 * loses the modifier. Initialize must run before a trigger fires, since both handlers read the
 * stored ability.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
public class ActiveAbility : StandardUI
{
	private SphereCollider spCollider;

	private AbilityAttribute ability;

	private List<Collider> unitInAbility = new List<Collider>();

	void Awake()
	{
		spCollider = GetComponent<SphereCollider>();

		spCollider.isTrigger = true;

		GetComponent<Rigidbody>().isKinematic = true;
	}

	public SphereCollider Initialize(AbilityAttribute ability)
	{
		this.ability = ability;

		return spCollider;
	}

	void OnTriggerEnter(Collider other)
	{
		// Turns the layer index into a single bit, e.g. layer 8 becomes 256, to test it against
		// the layer mask.
		int otherLayer = 1 << other.gameObject.layer;

		if ((otherLayer & ability.AffectedLayer.value) != 0)
		{
			AddUnit(other);
		}
	}

	void OnTriggerExit(Collider other)
	{
		int otherLayer = 1 << other.gameObject.layer;

		if ((otherLayer & ability.AffectedLayer.value) != 0)
		{
			RemoveUnit(other);
		}
	}

	public void RemoveAllUnit()
	{
		// RemoveUnit drops index 0 on each pass, so the list empties.
		while(unitInAbility.Count != 0)
		{
			RemoveUnit(unitInAbility[0]);
		}
	}

	private void AddUnit(Collider other)
	{
		unitInAbility.Add(other);
		Debug.Log("AddUnit other.gameObject.name=" + other.gameObject.name);

		BaseUnit baseUnit = other.GetComponent<BaseUnit>();

		if (baseUnit != null)
			baseUnit.AddModifier(ability);
	}

	private void RemoveUnit(Collider other)
	{
		if (unitInAbility.Contains(other))
		{
			unitInAbility.Remove(other);
		}

		if (other != null)
		{
			BaseUnit baseUnit = other.GetComponent<BaseUnit>();

			if (baseUnit != null)
				baseUnit.RemoveModifier(ability);
		}
	}
}
