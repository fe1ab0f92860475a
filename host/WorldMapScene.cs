using UnityEngine;

/// <summary>The "WorldMap" scene: the world map and, beside it, the lobby (Lobby.Build).</summary>
public static class WorldMapScene
{
	public static void Build()
	{
		Scenes.AudioManager();
		Lobby.Build();
	}
}
