// Stand-in for the Android plug-in's GooglePlaySavedGamesManager (cloud saved games, kept as files in a "savedgames" folder beside the PlayerPrefs file).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };
	public static event Action<GP_SnapshotConflict> ActionConflict = delegate { };
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded = delegate { };

	public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();

	GP_Snapshot conflicting = null;

	/// <summary>The folder holding one file per snapshot.</summary>
	public static string StorePath
	{
		get { return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(EngineHost.PlayerPrefsPath)), "savedgames"); }
	}

	/// <summary>
	/// Only the title and data are stored here. The description is only logged, and the cover image
	/// and played time are ignored, while Google Play keeps all of them in the snapshot's metadata.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
	{
		GP_Snapshot snapshot = new GP_Snapshot();
		snapshot.meta = new GP_SnapshotMeta();
		snapshot.meta.Title = name;
		snapshot.stringData = spanshotData;
		Write(snapshot);
		Debug.Log("Google Play: snapshot " + name + " saved (" + description + ")");
		AndroidNativeRunner.Later(() => ActionGameSaveResult(new GP_SpanshotLoadResult(GP_GamesStatusCodes.STATUS_OK, snapshot)));
	}

	public void LoadAvailableSavedGames()
	{
		AvailableGameSaves = new List<GP_SnapshotMeta>();
		if (Directory.Exists(StorePath))
		{
			string[] files = Directory.GetFiles(StorePath, "*.json");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
				AvailableGameSaves.Add(JsonConvert.DeserializeObject<GP_Snapshot>(File.ReadAllText(file)).meta);
		}
		AndroidNativeRunner.Later(() => ActionAvailableGameSavesLoaded(new GooglePlayResult(GP_GamesStatusCodes.STATUS_OK)));
	}

	public void LoadSpanshotByName(string name)
	{
		string file = FileOf(name);
		GP_Snapshot snapshot = File.Exists(file) ? JsonConvert.DeserializeObject<GP_Snapshot>(File.ReadAllText(file)) : null;
		if (snapshot != null && conflicting != null)
		{
			conflicting.meta.Title = name;
			GP_SnapshotConflict conflict = new GP_SnapshotConflict(snapshot, conflicting);
			conflicting = null;
			AndroidNativeRunner.Later(() => ActionConflict(conflict));
			return;
		}
		GP_SpanshotLoadResult result = snapshot == null
			? new GP_SpanshotLoadResult(GP_GamesStatusCodes.STATUS_SNAPSHOT_NOT_FOUND, null)
			: new GP_SpanshotLoadResult(GP_GamesStatusCodes.STATUS_OK, snapshot);
		AndroidNativeRunner.Later(() => ActionGameSaveLoaded(result));
	}

	/// <summary>Host/test hook: the next load of a stored snapshot meets another device's version holding this data.</summary>
	public static void SimulateConflict(string conflictingData)
	{
		GP_Snapshot snapshot = new GP_Snapshot();
		snapshot.meta = new GP_SnapshotMeta();
		snapshot.stringData = conflictingData;
		Instance.conflicting = snapshot;
	}

	/// <summary>Keeps the chosen version and hands it over as loaded.</summary>
	internal static void Resolve(GP_Snapshot kept)
	{
		Write(kept);
		Debug.Log("Google Play: snapshot conflict on " + kept.meta.Title + " resolved");
		AndroidNativeRunner.Later(() => ActionGameSaveLoaded(new GP_SpanshotLoadResult(GP_GamesStatusCodes.STATUS_OK, kept)));
	}

	static void Write(GP_Snapshot snapshot)
	{
		Directory.CreateDirectory(StorePath);
		File.WriteAllText(FileOf(snapshot.meta.Title), JsonConvert.SerializeObject(snapshot, Formatting.Indented));
	}

	static string FileOf(string name)
	{
		return Path.Combine(StorePath, name + ".json");
	}
}
