using UnityEngine;

/// <summary>The "MainMenu" scene: the hangar with its gacha timeline and the lobby pieces it calls.</summary>
public static class Hangar
{
	public static void Build()
	{
		Scenes.AudioManager();
	}
}
