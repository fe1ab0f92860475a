/*
 * Saves player progress to cloud snapshots and restores it from them through
 * GooglePlaySavedGamesManager. A save copies PlayerPrefs values into
 * GameData.Instance.saveGameData, serializes that object with JsonUtility and hands it to
 * CreateNewSnapshot. A load lists the available saves and asks for confirmation, then loads the
 * first one by title, writes its fields back into PlayerPrefs and reloads the scene. IsInProcessed
 * keeps the guarded entry points from starting a second operation, and it tells the shared
 * ActionGameSaveLoaded callback whether an arriving snapshot belongs to a load or a save.
 * GameData.Instance's wait flag is raised during network work and lowered as each step finishes or
 * fails.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using JsonFx.Json;
using UnityEngine.SceneManagement;

public class SavedGames : MonoBehaviour {
	/// <summary>
	/// Names the operation that is running. Process_Save_InGacha is a save started with
	/// bIsShowResult false: it shows no messages and only records the save time when it completes.
	/// </summary>
	public enum ProcessState {
		Process_None = 0,
		Process_Save = 1,
		Process_Save_InGacha = 11,
		Process_Load = 2
	};
	/// <summary>
	/// An entry point sets this before any asynchronous work, and it is reset to Process_None when
	/// that chain ends. ActionGameSaveLoaded branches on its value, so it must still hold the
	/// operation's state when the snapshot callback arrives.
	/// </summary>
	private ProcessState						IsInProcessed;
	/// <summary>
	/// Raised by ActionConflict and cleared at the end of ActionGameSaveLoaded; apart from that it
	/// only appears in a log line.
	/// </summary>
	private bool								bIsConflicted;

	public ProcessState GetIsInProcessed()
	{
		return IsInProcessed;
	}

	/// <summary>
	/// Overrides the guard directly: any value other than Process_None makes both CreateNewSnapshot
	/// overloads and LoadSavedGames return at once until something resets it.
	/// </summary>
	public void SetIsInProcessed(ProcessState _IsInProcessed)
	{
		IsInProcessed = _IsInProcessed;
	}

	// Use this for initialization
	void Start () {
		// These events are static, so the handlers are removed again in OnDestroy; otherwise a
		// destroyed component would stay referenced and keep receiving save-loaded and conflict
		// callbacks.
		GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
	}

	void OnDestroy() {
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
		GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
	}

	/// <summary>
	/// Save entry point that always reports its result. The state is claimed before the
	/// connectivity check so that repeated taps return early. Unlike the overload, it does not
	/// check the GooglePlayConnection sign-in first.
	/// </summary>
	public void CreateNewSnapshot() {
		if (IsInProcessed != ProcessState.Process_None) return;
		IsInProcessed = ProcessState.Process_Save;

		GameData.Instance.SetWait (true);
		Debug.Log ("SavedGames.cs 58 CreateNewSnapshot");
		Connect connection = GameData.Instance.GetComponent<Connect> ();
		// checkInternetConnection runs as a coroutine and calls the lambda when it finishes, so
		// the state stays claimed until one of the two branches runs.
		StartCoroutine (connection.checkInternetConnection ((isConnected) => {//returns true if connected to internet
			if (isConnected)
			{
				Debug.Log ("SavedGames.cs 64 CreateNewSnapshot");
				StartCoroutine(MakeScreenshotAndSaveGameData(true));
			}
			else
			{
				Debug.Log ("SavedGames.cs 68CreateNewSnapshot");
				AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.SaveFailed));
				// The failure path must lower the wait flag and free the state; otherwise every
				// later save and load would be refused.
				GameData.Instance.SetWait (false);
				IsInProcessed = ProcessState.Process_None;
			}
		}));
	}

	/// <summary>
	/// With bIsShowResult false this is a silent save: no failure message is shown, and the state
	/// becomes Process_Save_InGacha, so ActionGameSaveLoaded only records the time.
	/// </summary>
	public void CreateNewSnapshot(bool bIsShowResult) {
		if (IsInProcessed != ProcessState.Process_None) return;
		if (bIsShowResult)
			IsInProcessed = ProcessState.Process_Save;
		else
			IsInProcessed = ProcessState.Process_Save_InGacha;
		Debug.Log ("SavedGames.cs 83 CreateNewSnapshot");

		// Sign-in is checked before the network, so a signed-out player fails here without a
		// coroutine being started.
		if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected) {
			if(bIsShowResult)
				AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.SaveFailed));
			GameData.Instance.SetWait (false);
			IsInProcessed = ProcessState.Process_None;

			return;
		}
		Connect connection = GameData.Instance.GetComponent<Connect> ();
		StartCoroutine (connection.checkInternetConnection ((isConnected) => {//returns true if connected to internet
			if (isConnected)
			{
				Debug.Log ("SavedGames.cs 102 CreateNewSnapshot");
				StartCoroutine(MakeScreenshotAndSaveGameData(bIsShowResult));
			}
			else
			{
				Debug.Log ("SavedGames.cs 106 CreateNewSnapshot");
				if(bIsShowResult)
				{
					AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.SaveFailed));
					GameData.Instance.SetWait (false);
				}
				IsInProcessed = ProcessState.Process_None;
			}
		}));
	}

	/// <summary>
	/// Builds the save payload and sends it. It runs as a coroutine because it has to wait until
	/// the frame has finished rendering before reading pixels for the snapshot's cover image.
	/// </summary>
	private IEnumerator MakeScreenshotAndSaveGameData(bool bIsShowResult)
	{
	    // We should only read the screen after all rendering is complete
	    yield return new WaitForEndOfFrame();
		Debug.Log ("SavedGames.cs 213 MakeScreenshotAndSaveGameData");

	    // Create a 1x1 texture, RGB24 format
	    int width = Screen.width;
	    int height = Screen.height;
	    Texture2D Screenshot = new Texture2D (1, 1, TextureFormat.RGB24, false);

	    // Read one pixel of the screen into the texture
	    Screenshot.ReadPixels (new Rect (0, 0, 1, 1), 0, 0);
	    // Apply uploads the pixel so the texture holds it when passed to CreateNewSnapshot;
	    // because a Rect's origin is the screen's bottom-left, that is the pixel read.
	    Screenshot.Apply ();

		// Both values are fixed, so every snapshot reports the same played time and is written
		// under the same save name.
		long TotalPlayedTime = 222222L;
		string currentSaveName = "civilizationwar";

		// The description records the local time in MM/dd/yyyy H:mm:ss form.
		string description = "Modified data at: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");

		// The wait flag is raised only for shown saves. ActionGameSaveResult shows a result
		// message only while the flag is up, so a silent save normally ends without one.
		if(bIsShowResult)
			GameData.Instance.SetWait (true);

		// Fills GameData's shared SaveGameData in place instead of creating a new object.
		SaveGameData saveGameData = GameData.Instance.saveGameData;

		// Owned-unit keys are 1-based while the arrays are 0-based. With a count of 3, slots 0 to
		// 2 read the unit keys suffixed 1 to 3, and each level is looked up by that unit's stored
		// name. A count of 0 gives empty arrays.
		saveGameData.save_key_haveunitcount = PlayerPrefs.GetInt (GameData.SAVE_KEY_HAVEUNITCOUNT);
		saveGameData.save_key_haveunits = new string[saveGameData.save_key_haveunitcount];
		saveGameData.save_key_unitlevels = new int[saveGameData.save_key_haveunitcount];
		
		for (int i = 0; i < saveGameData.save_key_haveunits.Length; ++i) {
			saveGameData.save_key_haveunits[i] = PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + (i + 1));
			saveGameData.save_key_unitlevels[i] = PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + saveGameData.save_key_haveunits[i]);
		}

		saveGameData.save_key_golds = PlayerPrefs.GetInt (GameData.SAVE_KEY_GOLDS);
		saveGameData.save_key_score = PlayerPrefs.GetInt (GameData.SAVE_KEY_SCORE);

		saveGameData.save_key_diamonds = PlayerPrefs.GetInt (GameData.SAVE_KEY_DIAMONDS);
		saveGameData.save_key_fuel = PlayerPrefs.GetInt (GameData.SAVE_KEY_FUEL);

		saveGameData.save_key_equipedunitcount = PlayerPrefs.GetInt (GameData.SAVE_KEY_EQUIPEDUNITCOUNT);
		// There are always five equipped slots, read from the keys suffixed 1 to 5, whatever the
		// stored equipped count is.
		saveGameData.save_key_equipedunits = new string[5];
		for (int i = 0; i < 5; ++i) {
			saveGameData.save_key_equipedunits[i] = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1));
		}
		
		saveGameData.save_key_isin_characters = new int[5];
		saveGameData.save_key_isin_slots = new int[5];

		for (int i = 0; i < saveGameData.save_key_isin_characters.Length; ++i) {
			// A missing character key reads as -1 rather than 0.
			saveGameData.save_key_isin_characters[i] = PlayerPrefs.GetInt(GameData.SAVE_KEY_ISIN_CHARACTER_ + (i + 1), -1);
		}
		
		saveGameData.save_key_lastclearstage = PlayerPrefs.GetInt (GameData.SAVE_KEY_LASTCLEARSTAGE);	
		saveGameData.save_key_lastclearmap = PlayerPrefs.GetInt (GameData.SAVE_KEY_LASTCLEARMAP);	

		// The handler is subscribed before the request so the result cannot be missed, and
		// ActionGameSaveResult unsubscribes itself, so each save adds one handler and removes it
		// again.
		GooglePlaySavedGamesManager.ActionGameSaveResult  += ActionGameSaveResult;
		// The whole SaveGameData travels as one JsonUtility string, which ActionGameSaveLoaded
		// parses back with FromJson.
		SA_Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(currentSaveName, description, Screenshot, JsonUtility.ToJson(saveGameData), TotalPlayedTime);
		Destroy (Screenshot);
	}

	/// <summary>
	/// Load entry point with messages. It claims the state and requires sign-in; then, after the
	/// connectivity check, it refuses any load within an hour of the last save before listing cloud
	/// saves.
	/// </summary>
	public void LoadSavedGames() {
		if (IsInProcessed != ProcessState.Process_None) return;
		IsInProcessed = ProcessState.Process_Load;

		Debug.Log ("SavedGames.cs 59 LoadSavedGames");

		if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected) {
			AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.LoadFailed));
			GameData.Instance.SetWait (false);
			IsInProcessed = ProcessState.Process_None;

			return;
		}
		Connect connection = GameData.Instance.GetComponent<Connect> ();
		StartCoroutine (connection.checkInternetConnection ((isConnected) => {//returns true if connected to internet
			int savetime = PlayerPrefs.GetInt (GameData.SAVE_KEY_LASTSAVEDTIME, 0);
			DateTime dtNow = DateTime.Now.ToLocalTime ();
			// Seconds since 1970 as an int, computed the same way the save handlers store
			// SAVE_KEY_LASTSAVEDTIME, so the two values are comparable.
			TimeSpan tsNow = (dtNow - new System.DateTime (1970, 1, 1, 0, 0, 0, 0).ToLocalTime ());
			int nSinceTime = (int)tsNow.TotalSeconds - savetime;
			Debug.Log ("SavedGames.cs 151 lasttime = " + savetime + " nowtime=" + (int)tsNow.TotalSeconds + " nSinceTime=" + nSinceTime);

			// The cooldown is checked before the connection result. With the last save stored as
			// 1,000,000 and now 1,002,000, nSinceTime is 2,000, which is under 3600, so the load
			// is refused even when online. When no time is stored, the default of 0 always passes.
			if (nSinceTime < 3600) {
				AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.Wait10MinuteAfterLastSave));

				GameData.Instance.SetWait (false);
				IsInProcessed = ProcessState.Process_None;

				return;
			} else if (isConnected) {
				Debug.Log ("SavedGames.cs 141 LoadSavedGames");
				// Subscribed just before the request; the handler removes itself, so repeated
				// loads do not stack handlers.
				GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded  += ActionAvailableGameSavesLoaded;
				SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
				GameData.Instance.SetWait (true);
			} else {
				Debug.Log ("SavedGames.cs 147 LoadSavedGames");
				AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.LoadFailed));
				GameData.Instance.SetWait (false);
				IsInProcessed = ProcessState.Process_None;
			}
		}));
	}

	/// <summary>
	/// Continues LoadSavedGames and lowers the wait flag. A failure or an empty list is reported
	/// and frees the state. Otherwise Process_Load is kept while a confirmation dialog decides
	/// whether to fetch the first listed save.
	/// </summary>
	void ActionAvailableGameSavesLoaded(GooglePlayResult res) {
		Debug.Log ("SavedGames.cs 156 ActionAvailableGameSavesLoaded");
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;
		GameData.Instance.SetWait (false);

		if (res.IsFailed) {
			Debug.Log ("SavedGames.cs 162 ActionAvailableGameSavesLoaded");

			AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.LoadFailed));
			IsInProcessed = ProcessState.Process_None;
		} else {
			Debug.Log ("SavedGames.cs 167 ActionAvailableGameSavesLoaded");

			if (SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count > 0) {

				GP_SnapshotMeta currentSnapshotMeta = SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves [0];

				AndroidDialog dialog = AndroidDialog.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.CloudLoadConfirm));
				dialog.ActionComplete += OnSpanshotLoadDialogComplete;
			} else {
				AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.NoSavedData));
				IsInProcessed = ProcessState.Process_None;
			}
		}
	}

	/// <summary>
	/// Silent load check. Unlike LoadSavedGames, it overwrites the state without checking it, has
	/// no one-hour cooldown and shows no failure messages, but it ends in the same confirmation
	/// dialog when saves exist.
	/// </summary>
	public void ChechSavedGames() {
		IsInProcessed = ProcessState.Process_Load;

		Debug.Log ("SavedGames.cs 185 ChechSavedGames");

		if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected) {
			GameData.Instance.SetWait (false);
			IsInProcessed = ProcessState.Process_None;
			return;
		}

		Connect connection = GameData.Instance.GetComponent<Connect> ();
		StartCoroutine (connection.checkInternetConnection ((isConnected) => {//returns true if connected to internet
			if (isConnected)
			{
				Debug.Log ("SavedGames.cs 200 ChechSavedGames");
				GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded  += ActionCheckAvailableGameSavesLoaded;
				SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
				GameData.Instance.SetWait (true);
			}
			else
			{
				GameData.Instance.SetWait (false);
				IsInProcessed = ProcessState.Process_None;
			}
		}));

	}

	/// <summary>
	/// Works like ActionAvailableGameSavesLoaded but shows no messages: a failure or an empty list
	/// just frees the state.
	/// </summary>
	void ActionCheckAvailableGameSavesLoaded(GooglePlayResult res) {
		Debug.Log ("SavedGames.cs 214 ActionCheckAvailableGameSavesLoaded");
		GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionCheckAvailableGameSavesLoaded;
		GameData.Instance.SetWait (false);

		if (res.IsSucceeded) {
			if (SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count > 0) {

				Debug.Log ("SavedGames.cs 221 ActionCheckAvailableGameSavesLoaded");

				GP_SnapshotMeta currentSnapshotMeta = SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves [0];

				AndroidDialog dialog = AndroidDialog.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.CloudLoadConfirm));
				dialog.ActionComplete += OnSpanshotLoadDialogComplete;
			} else {
				IsInProcessed = ProcessState.Process_None;
			}
		} else {
			IsInProcessed = ProcessState.Process_None;
		}
	}

	/// <summary>
	/// The state is freed first, so closing the dialog with any answer other than YES ends the
	/// load. On YES it fetches the first listed save by Title and sets Process_Load again, so
	/// ActionGameSaveLoaded treats the arriving snapshot as a load.
	/// </summary>
	void OnSpanshotLoadDialogComplete(AndroidDialogResult res) {
		Debug.Log ("SavedGames.cs 234 OnSpanshotLoadDialogComplete");
		IsInProcessed = ProcessState.Process_None;

		if (res == AndroidDialogResult.YES) {
			GP_SnapshotMeta currentSnapshotMeta = SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves [0];
			SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName (currentSnapshotMeta.Title);
			GameData.Instance.SetWait (true);
			IsInProcessed = ProcessState.Process_Load;
		}
	}

	/// <summary>
	/// Shared callback for snapshots arriving from the manager; IsInProcessed decides what to do. A
	/// load restores the data into PlayerPrefs, a shown save records the save time and shows a
	/// message, and a silent save records the time only. Every outcome ends by clearing the
	/// conflict flag, the wait flag and the state.
	/// </summary>
	void ActionGameSaveLoaded (GP_SpanshotLoadResult result) {
		Debug.Log ("SavedGames.cs 255 ActionGameSaveLoaded result.IsSucceeded=" + result.IsSucceeded);

		if(result.IsSucceeded == true)
		{
			Debug.Log("ActionGameSaveLoaded 265 bIsConflicted=" + bIsConflicted + ", IsInProcessed=" + IsInProcessed);
			if(IsInProcessed == ProcessState.Process_Load)
			{
				SaveGameData saveGameData = JsonUtility.FromJson<SaveGameData>(result.Snapshot.stringData);

				PlayerPrefs.SetInt (GameData.SAVE_KEY_HAVEUNITCOUNT, saveGameData.save_key_haveunitcount);
				
				// The unit arrays were sized from this same count when saved, so for snapshots
				// made here the loop stays in range. Keys are written 1-based to mirror the save
				// side.
				for (int i = 0; i < saveGameData.save_key_haveunitcount; ++i) {
					PlayerPrefs.SetString (GameData.SAVE_KEY_HAVEUNIT + (i + 1), saveGameData.save_key_haveunits [i]);
					PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + saveGameData.save_key_haveunits[i], saveGameData.save_key_unitlevels[i]);
				}
				
				PlayerPrefs.SetInt (GameData.SAVE_KEY_GOLDS, saveGameData.save_key_golds);
				PlayerPrefs.SetInt (GameData.SAVE_KEY_SCORE, saveGameData.save_key_score);
				
				PlayerPrefs.SetInt (GameData.SAVE_KEY_DIAMONDS, saveGameData.save_key_diamonds);
				PlayerPrefs.SetInt (GameData.SAVE_KEY_FUEL, saveGameData.save_key_fuel);
				
				PlayerPrefs.SetInt (GameData.SAVE_KEY_EQUIPEDUNITCOUNT, saveGameData.save_key_equipedunitcount);
				// The equipped and character loops run over the stored arrays, which have five
				// entries each when written by MakeScreenshotAndSaveGameData.
				for (int i = 0; i < saveGameData.save_key_equipedunits.Length; ++i) {
					PlayerPrefs.SetString (GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), saveGameData.save_key_equipedunits [i]);
				}
				for (int i = 0; i < saveGameData.save_key_isin_characters.Length; ++i) {
					PlayerPrefs.SetInt (GameData.SAVE_KEY_ISIN_CHARACTER_ + (i+1), saveGameData.save_key_isin_characters [i]);
				}
				
				PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARSTAGE, saveGameData.save_key_lastclearstage);	
				PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTCLEARMAP, saveGameData.save_key_lastclearmap);	
				
				Debug.Log ("ActionGameSaveLoaded 296 LoadSuccess");
				AndroidMessage msg = AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Load), GameData.getTranslatedString(GameData.LocaleText.LoadSuccess));
	            // The scene reload waits until the message is dismissed.
	            // CompliteLoadSuccessMessage then reloads the active scene, so Start methods that
	            // read PlayerPrefs, such as StageMap's, show the restored values.
	            msg.ActionComplete += CompliteLoadSuccessMessage;
			}
			else if(IsInProcessed == ProcessState.Process_Save)
			{
				DateTime dtNow = DateTime.Now.ToLocalTime();
				TimeSpan tsNow = (dtNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
				// Stores the save time that LoadSavedGames' one-hour check reads.
				PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTSAVEDTIME, (int)tsNow.TotalSeconds);

				AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.SaveSuccess));
			}
			else if(IsInProcessed == ProcessState.Process_Save_InGacha)
			{
				DateTime dtNow = DateTime.Now.ToLocalTime();
				TimeSpan tsNow = (dtNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
				PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTSAVEDTIME, (int)tsNow.TotalSeconds);
			}
		} else {
            Debug.Log("ActionGameSaveLoaded 306 Failed. Response=" + result.Response + " Message=" + result.Message);
		}
		bIsConflicted = false;
		GameData.Instance.SetWait (false);
		IsInProcessed = ProcessState.Process_None;
	}

	void CompliteLoadSuccessMessage (AndroidDialogResult result)
	{
		Debug.Log ("SavedGames.cs 171 CompliteLoadSuccessMessage");
		SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// One-shot result of the request made in MakeScreenshotAndSaveGameData. It unsubscribes itself
	/// and stores the save time even when the save failed, so a failed save also starts the
	/// one-hour load cooldown. It then shows a message only if the wait flag is up.
	/// </summary>
	void ActionGameSaveResult (GP_SpanshotLoadResult result) {
		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		Debug.Log ("SavedGames.cs 220 ActionGameSaveResult result.Response=" + result.Response + " result.Message=" + result.Message);

		DateTime dtNow = DateTime.Now.ToLocalTime();
		TimeSpan tsNow = (dtNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
		PlayerPrefs.SetInt (GameData.SAVE_KEY_LASTSAVEDTIME, (int)tsNow.TotalSeconds);

		if (GameData.Instance.IsWait ()) {
			if (result.IsSucceeded) {
			    AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.SaveSuccess));
			} else {
                AndroidMessage.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.SaveFailed));
			}
		}

		GameData.Instance.SetWait (false);
		IsInProcessed = ProcessState.Process_None;
	}
	
	/// <summary>
	/// Resolves every conflict by keeping result.ConflictingSnapshot over result.Snapshot, and sets
	/// the flag that ActionGameSaveLoaded logs.
	/// </summary>
	void ActionConflict(GP_SnapshotConflict result) {
		bIsConflicted = true;
		GP_Snapshot snapshot = result.Snapshot;
		GP_Snapshot conflictSnapshot = result.ConflictingSnapshot;
		result.Resolve(conflictSnapshot);
	}
}
