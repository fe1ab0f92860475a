using UnityEngine;

/// <summary>The "StageMap_Earth" and "StageMap_Mars" scenes.</summary>
public static class StageMapScene
{
	public static void Build(int nWorld)
	{
		Scenes.AudioManager();
	}
}
