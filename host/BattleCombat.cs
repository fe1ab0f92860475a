using UnityEngine;

/// <summary>
/// The combat pieces the stage's targets leave to the inspector: the wreck (a destroyed-turret row, which names no
/// pickup) drops a diamond pickup half the time, as the turret drops its own.
/// </summary>
public static class BattleCombat
{
	public static void Build()
	{
		Tower wreck = GameObject.Find("Wreck80000001").GetComponent<Tower>();
		wreck.dropItem = Prefabs.Collectables[2];
		wreck.dropProb = 0.5f;
	}
}
