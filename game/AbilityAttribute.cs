using UnityEngine;

/// <summary>
/// Parameters of a unit's skill. A value type: Ability writes into it before any assignment, and
/// copies compare by value as dictionary keys.
/// </summary>
[System.Serializable]
public struct AbilityAttribute
{
	public string skillName;
	public string iconName;

	[Header("Area")]
	public LayerMask AffectedLayer;
	public GameObject ActiveAbilityUI;
	public GameObject AbilityCollectable;
	public Vector2 AbilitySize;

	[Header("Timing")]
	public float Duration;
	public float skillDelay;
	public float skillConsume;

	[Header("Modifiers")]
	public float AttackMultiplier;
	public float AttackRangeMultiplier;
	public float FirerateMutilpier;
	public float DefenceMultiplier;
	public float AvoidanceMultiplier;
	public float HealAmount;
	public float SPAmount;
	public float DamageAmount;
	public float StunAmount;
}
