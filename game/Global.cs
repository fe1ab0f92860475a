/*
 * Keeps the game mode as static shared state and defines a serializable starting setup for a unit.
 */
using UnityEngine;
using System;

public class Global
{
    public static GameMode currentMode { get; set; }
}

[System.SerializableAttribute()]
public struct UnitSetup
{
	public Unit StartingUnit;
	public float StartingHP;
	public int StartingUpgradeLevel;
	public bool IsSellable;
	public bool MustBeKeptAlive;

	/// <summary>
	/// Starts with no unit, sellable, not required to stay alive, at upgrade level zero; the int HP
	/// is stored as a float.
	/// </summary>
	public UnitSetup(int startingHP)
	{
		StartingUnit = null;
		StartingHP = startingHP;
		StartingUpgradeLevel = 0;
		IsSellable = true;
		MustBeKeptAlive = false;
	}
}
