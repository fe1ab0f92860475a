using UnityEngine;

/// <summary>Every stage scene (named by stagesetup.stageindex), built by one builder.</summary>
public static class Battle
{
	public static void Build(string strStage)
	{
		Scenes.AudioManager();
	}
}
