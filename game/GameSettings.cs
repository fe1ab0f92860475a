/*
 * ScriptableObject asset bundling the unit, enemy unit, tower, destroy tower, drop box, ability
 * and collectable arrays.
 */
using UnityEngine;

[System.Serializable]
public class GameSettings : ScriptableObject {
	public Unit[] Units;
	public EnemyUnit[] EnemyUnits;
	public Tower[] Towers;
	public Tower[] DestroyTowers;
	public DropBox[] DropBoxs;
	public Ability[] Abilities;
	public Collectable[] Collectables;
}
