// Stand-in for the Android plug-in's GooglePlayManager (signed-in player, achievements and leaderboards, recorded in a
// file beside the saved games' folder, so that they outlive a restart as the service keeps them).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization.OptIn)]
public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public GooglePlayerTemplate player = null;

	/// <summary>Ids of the unlocked achievements, in unlock order.</summary>
	[JsonProperty]
	public readonly List<string> Achievements = new List<string>();
	/// <summary>Best score per leaderboard id.</summary>
	[JsonProperty]
	public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

	static string StoreFile
	{
		get { return Path.Combine(Path.GetDirectoryName(GooglePlaySavedGamesManager.StorePath), "playgames.json"); }
	}

	/// <summary>The service starts with what was recorded before.</summary>
	void Awake()
	{
		if (File.Exists(StoreFile))
			JsonConvert.PopulateObject(File.ReadAllText(StoreFile), this);
	}

	void Write()
	{
		File.WriteAllText(StoreFile, JsonConvert.SerializeObject(this, Formatting.Indented));
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (!Achievements.Contains(achievementId))
			Achievements.Add(achievementId);
		Write();
		Debug.Log("Google Play: achievement unlocked " + achievementId);
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		long best;
		if (!Scores.TryGetValue(leaderboardId, out best) || score > best)
			Scores[leaderboardId] = score;
		Write();
		Debug.Log("Google Play: score " + score + " submitted to " + leaderboardId);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("Google Play achievements: " + (Achievements.Count == 0 ? "none unlocked" : string.Join(", ", Achievements)));
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		long best;
		Debug.Log("Google Play leaderboard " + leaderboardId + ": " + (Scores.TryGetValue(leaderboardId, out best) ? "best score " + best : "no score"));
	}
}

public class GooglePlayerTemplate
{
	public readonly string playerId;

	public GooglePlayerTemplate(string playerId)
	{
		this.playerId = playerId;
	}
}
