/*
 * Serializable ability record edited in the inspector; the constructor sets the default name and
 * sets the attribute's Duration to 10.
 */
using UnityEngine;

[System.Serializable]
public class Ability {

	public Sprite AbilityIcon;
	[Header("UI Display")]
	public string AbilityName = "NAME";

	[Header("Modifiers")]
	public GameObject skillProjectile;
	public AbilityAttribute AbilityAttribute;

	[Header("Values")]
	public float Cooldown = 1f;
	public float AbilitySize = 10f;
	
	public Ability(){
		AbilityName = "New Ability";
		AbilityAttribute.Duration = 10f;
	}
}
