using UnityEngine;

/// <summary>
/// What the engine's scene files would hold: each builder creates the objects the scripts look up or bind.
/// </summary>
public static class Scenes
{
	public const string First = "Logo";

	public static void Register()
	{
		EngineHost.RegisterScene(First, BuildLogo);
		EngineHost.RegisterScene("WorldMap", () => { });
	}

	/// <summary>The first scene: the persistent object with the game's services, and the logo.</summary>
	static void BuildLogo()
	{
		GameObject data = new GameObject("GameData");
		data.AddComponent<GameData>();
		data.AddComponent<SavedGames>();
		data.AddComponent<Connect>();
		data.AddComponent<PlayserviceSupport>().strLeaderBoardID = "LEADERBOARD_ID";
		new GameObject("Logo").AddComponent<Logo>();
	}
}
