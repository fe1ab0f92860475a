/*
 * Drives the game through a simulated Play session to check the options screen, language choice,
 * cloud save and load, achievements and the cash shop. Start sets the static Play.Online flag and
 * waits until SavedGames reports no cloud operation. Settle alternates short real sleeps with
 * simulated frames so that work answering in real time can land between frames. Prompts are
 * matched in AndroidDialog.Pending by their translated text and answered one at a time, so a test
 * must wait for each question before it answers. Progress flattens every PlayerPrefs value a
 * snapshot carries into one string, so a save and load round trip can be compared whole.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Options, language, cloud save and load, achievements, cash shop.</summary>
public class OptionsTests
{
	/// <summary>
	/// Hierarchy prefix of the world map's options screen; control names are appended straight to
	/// it, so it must keep its trailing slash.
	/// </summary>
	const string Screen = "WorldMap/OptionScreenR/";

	static Play Start(bool bOnline)
	{
		Play play = new Play();
		// Online is static, so each test sets it before the first frame, and it holds for
		// everything that session boots.
		Play.Online = bOnline;
		play.Do("wait 1");
		// Waiting for Process_None keeps cloud work left over from boot from making a test's first
		// save or load look busy.
		Settle(play, () => Saves().GetIsInProcessed() == SavedGames.ProcessState.Process_None);
		return play;
	}

	static SavedGames Saves()
	{
		return GameData.Instance.GetComponent<SavedGames>();
	}

	/// <summary>Runs frames until done (WWW answers in real time, frames are simulated).</summary>
	static void Settle(Play play, Func<bool> done)
	{
		// At most 300 rounds of 10 ms real sleep plus 0.02 s of simulated time, about 3 s real and
		// 6 s game time; on timeout it returns quietly, so callers assert the condition
		// afterwards.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Thread.Sleep(10);
			play.Do("wait 0.02");
		}
	}

	static bool Asks(GameData.LocaleText text)
	{
		// A pending dialog matches when its text ends in ": " plus the message translated in the
		// current locale, so whatever comes before the colon is ignored.
		return AndroidDialog.Pending.Exists(d => d.EndsWith(": " + GameData.getTranslatedString(text)));
	}

	static void AnswerWhenAsked(Play play, GameData.LocaleText text, string strAnswer)
	{
		Settle(play, () => Asks(text));
		// The failure message lists every open dialog, which shows which prompt came up instead.
		Assert.True(Asks(text), text + " not asked; open: " + string.Join(" | ", AndroidDialog.Pending));
		// The answer goes to the pending dialog, so a confirm must be answered before its result
		// prompt can be awaited.
		play.Do("answer " + strAnswer);
	}

	/// <summary>A confirmed cloud save from the open options screen, answered through to its success message.</summary>
	static void CloudSave(Play play)
	{
		play.Do("click " + Screen + "CloudSave");
		AnswerWhenAsked(play, GameData.LocaleText.CloudSaveConfirm, "yes");
		AnswerWhenAsked(play, GameData.LocaleText.SaveSuccess, "ok");
	}

	/// <summary>
	/// Three owned unit ids: IntKeys builds a level key for each, and the round trip test equips
	/// them in reverse order.
	/// </summary>
	static readonly string[] Units = { "Knight_1_1", "Tanker_4_1", "Healer_2_3" };

	/// <summary>Every int PlayerPrefs key a snapshot carries (SaveGameData), for three owned units.</summary>
	static string[] IntKeys()
	{
		// Fifteen keys: seven totals and progress values, three unit levels and five character
		// slots. The round trip test writes 3 to 17 to them in this order, so each value is
		// distinct and a swapped field shows in Progress.
		return new string[] { GameData.SAVE_KEY_GOLDS, GameData.SAVE_KEY_SCORE, GameData.SAVE_KEY_DIAMONDS, GameData.SAVE_KEY_FUEL,
			GameData.SAVE_KEY_EQUIPEDUNITCOUNT, GameData.SAVE_KEY_LASTCLEARSTAGE, GameData.SAVE_KEY_LASTCLEARMAP,
			GameData.SAVE_KEY_UNITLEVEL_ + Units[0], GameData.SAVE_KEY_UNITLEVEL_ + Units[1], GameData.SAVE_KEY_UNITLEVEL_ + Units[2],
			GameData.SAVE_KEY_ISIN_CHARACTER_ + 1, GameData.SAVE_KEY_ISIN_CHARACTER_ + 2, GameData.SAVE_KEY_ISIN_CHARACTER_ + 3,
			GameData.SAVE_KEY_ISIN_CHARACTER_ + 4, GameData.SAVE_KEY_ISIN_CHARACTER_ + 5 };
	}

	static string Progress()
	{
		// The fixed key order means two results are equal only if the unit count, every int key
		// and all five owned and equipped slots match.
		string strProgress = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT) + " units ";
		foreach (string strKey in IntKeys())
			strProgress += strKey + "=" + PlayerPrefs.GetInt(strKey) + " ";
		for (int i = 1; i <= 5; i++)
			strProgress += PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + i) + "/" + PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + i) + " ";
		return strProgress;
	}

	static GameObject Find(string strPath)
	{
		return Shell.Find(strPath);
	}

	[Fact]
	public void TogglesSetMixerAndPrefsShowTheStoredStateNextStartAndVersionAndMenuTextShow()
	{
		using (Play play = Start(false))
		{
			play.Do("click WorldMap/Option");
			Assert.Equal(Application.version, Find(Screen + "Version").GetComponent<UILabel>().text);
			AudioSource music = Find("AudioManager/Background Audio Source").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.Same(GameData.Instance.menuBGM, music.clip);
			// One click each turns music and sound off and vibration on. Muted groups read -80 in
			// both the mixer and PlayerPrefs; when on they read 0.
			play.Do("click " + Screen + "BGM");
			play.Do("click " + Screen + "SFX");
			play.Do("click " + Screen + "VIBRATE");
			float fVolume;
			AudioManager.instance.AudioMix.GetFloat("MusicVol", out fVolume);
			Assert.Equal(-80f, fVolume);
			AudioManager.instance.AudioMix.GetFloat("SoundVol", out fVolume);
			Assert.Equal(-80f, fVolume);
			Assert.Equal(-80f, PlayerPrefs.GetFloat("MusicVol"));
			Assert.Equal(-80f, PlayerPrefs.GetFloat("SoundVol"));
			Assert.Equal("True", PlayerPrefs.GetString("Vibration"));
			Assert.True(Find(Screen + "BGM/Off").activeSelf);
			Assert.False(Find(Screen + "BGM/On").activeSelf);
			// A slot click would play a 2D sound; with sound off that source stays silent.
			play.Do("click Lobby/Buttons/Inventory");
			play.Do("click Lobby/Invent/Slot1");
			Assert.False(Find("AudioManager/Audio Source 2D").GetComponent<AudioSource>().isPlaying);
			AudioManager.instance.Vibrate();
			Assert.Contains("Vibrate", play.Log.ToString());

			// ComingSoon shows the menu text only for a while: after 2 s it is hidden, with alpha
			// back at 1, so the next message starts fully visible.
			play.Do("click " + Screen + "ComingSoon");
			UILabel menuText = Find(Screen + "MenuText").GetComponent<UILabel>();
			Assert.True(menuText.gameObject.activeSelf);
			Assert.Equal(GameData.getTranslatedString(GameData.LocaleText.CommingSoonText), menuText.text);
			play.Do("wait 2");
			Assert.False(menuText.gameObject.activeSelf);
			Assert.Equal(1f, menuText.alpha);

			// Reset and Boot start the game again over the same stored PlayerPrefs, so the toggles
			// and the mixer level must come back from storage.
			EngineHost.Reset();
			Shell.Boot();
			play.Do("wait 1");
			play.Do("click WorldMap/Option");
			Assert.True(Find(Screen + "BGM/Off").activeSelf);
			Assert.True(Find(Screen + "SFX/Off").activeSelf);
			Assert.True(Find(Screen + "VIBRATE/On").activeSelf);
			AudioManager.instance.AudioMix.GetFloat("MusicVol", out fVolume);
			Assert.Equal(-80f, fVolume);
			play.Do("click " + Screen + "BGM");
			Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVol"));
			Assert.True(Find(Screen + "BGM/On").activeSelf);
			play.Do("click Lobby/Buttons/Inventory");
			play.Do("click Lobby/Invent/Slot1");
			Assert.False(Find("AudioManager/Audio Source 2D").GetComponent<AudioSource>().isPlaying);
			// Only once SFX is switched back on does the same slot click play its sound.
			play.Do("click " + Screen + "SFX");
			play.Do("click Lobby/Invent/Slot1");
			Assert.True(Find("AudioManager/Audio Source 2D").GetComponent<AudioSource>().isPlaying);
		}
	}

	[Fact]
	public void LobbyOptionScreenSwitchesTheBackgroundButtonsOffWhileOpen()
	{
		using (Play play = Start(false))
		{
			// While the screen is open the lobby buttons' colliders are off. Close hides the
			// screen and turns the colliders back on.
			play.Do("click Lobby/Buttons/Option");
			Assert.True(Find("Lobby/OptionScreenR").activeSelf);
			Assert.False(Find("Lobby/Buttons/ToBattle").GetComponent<BoxCollider>().enabled);
			play.Do("click Lobby/Buttons/Option");
			play.Do("click Lobby/OptionScreenR/Close");
			Assert.False(Find("Lobby/OptionScreenR").activeSelf);
			Assert.True(Find("Lobby/Buttons/ToBattle").GetComponent<BoxCollider>().enabled);
		}
	}

	[Fact]
	public void LanguageChoiceIsMarkedStoredAndUsedByLaterTexts()
	{
		using (Play play = Start(false))
		{
			GameData.setLocale("EN");
			play.Do("click WorldMap/Option");
			Assert.Equal("English", Find(Screen + "LanguageButton/Text").GetComponent<UILabel>().text);
			Assert.True(Find(Screen + "LanguagePopup/EN/Selected").activeSelf);
			Assert.False(Find(Screen + "LanguagePopup/KO/Selected").activeSelf);
			// Opening the screen marks the current language without running UILanguage.UpdateUI.
			Assert.DoesNotContain("UILanguage.UpdateUI", play.Log.ToString());

			play.Do("click " + Screen + "LanguageButton");
			// Choosing KO stores the code under the translation key, relabels the button and moves
			// the Selected mark from EN to KO.
			play.Do("click " + Screen + "LanguagePopup/KO");
			Assert.Equal("KO", PlayerPrefs.GetString(GameData.SAVE_KEY_LOCALTRANSLATION));
			Assert.Equal("한국어", Find(Screen + "LanguageButton/Text").GetComponent<UILabel>().text);
			Assert.True(Find(Screen + "LanguagePopup/KO/Selected").activeSelf);
			Assert.False(Find(Screen + "LanguagePopup/EN/Selected").activeSelf);
			play.Do("click " + Screen + "LanguagePopup/CloseButton");
			Assert.False(Find(Screen + "LanguagePopup").activeSelf);

			play.Do("click " + Screen + "ComingSoon");
			// The expected text comes from the translation sheet, using the enum value as the
			// index and the KO column, so the check follows the data.
			string strKorean = AutoXmlParser.Instance.getXmlAttributeIndexItem("translation", (int)GameData.LocaleText.CommingSoonText, "KO");
			Assert.Equal(strKorean, Find(Screen + "MenuText").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void AchievementsAndLeaderboardSignInFirstThenShowWhatWasRecorded()
	{
		using (Play play = Start(false))
		{
			// The session starts signed out. After the Achievements click it must be connected
			// within 0.1 s and must log an empty record.
			GooglePlayConnection.Instance.Disconnect();
			play.Do("click WorldMap/Option");
			play.Do("click " + Screen + "Achievements");
			play.Do("wait 0.1");
			Assert.True(GooglePlayConnection.Instance.IsConnected);
			Assert.Contains("Google Play achievements: none unlocked", play.Log.ToString());
			play.Do("click " + Screen + "Leaderboard");
			Assert.Contains("Google Play leaderboard LEADERBOARD_ID: no score", play.Log.ToString());
		}
	}

	[Fact]
	public void CashShopCreditsEachPackOnlyWhenPaidAndOnce()
	{
		using (Play play = Start(false))
		{
			int nDiamonds = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS);
			play.Do("click WorldMap/CashShop");
			// With no payment marked, buying Pack44 credits nothing.
			play.Do("click WorldMap/CashShopPopup/Pack44");
			play.Do("wait 0.1");
			Assert.Equal(nDiamonds, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS));

			// Marks three products as paid, so each pack click can credit its diamonds.
			AndroidInAppPurchaseManager.SetPaidForTest(CyvotorBilling.INAPP_CASH_4900_DIA_20);
			AndroidInAppPurchaseManager.SetPaidForTest(CyvotorBilling.INAPP_CASH_9900_DIA_44);
			AndroidInAppPurchaseManager.SetPaidForTest(CyvotorBilling.INAPP_CASH_49000_DIA_255);
			play.Do("click WorldMap/CashShopPopup/Pack20");
			play.Do("wait 0.1");
			Assert.Equal(nDiamonds + 20, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS));
			play.Do("click WorldMap/CashShopPopup/Pack44");
			play.Do("click WorldMap/CashShopPopup/Pack255");
			play.Do("click WorldMap/CashShopPopup/Pack44");
			play.Do("wait 1");
			// The paid clicks are 20 + 44 + 255 + 44, yet the total is 319: the second Pack44 adds
			// nothing, so each paid product credits only once.
			Assert.Equal(nDiamonds + 319, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS));
			// The diamond label uses the #,### pattern, so 1234 shows as 1,234.
			Assert.Equal(string.Format("{0:#,###}", nDiamonds + 319), Find("WorldMap/Diamonds").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void CloudSaveAndLoadRoundTripEveryFieldAndReloadTheScene()
	{
		using (Play play = Start(true))
		{
			// Three owned units with a count of 3, distinct ints 3 to 17, and equipped slots
			// holding the units in reverse with two slots empty. Progress records all of it before
			// the save.
			for (int i = 0; i < 3; i++)
				PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + (i + 1), Units[i]);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 3);
			int n = 3;
			foreach (string strKey in IntKeys())
				PlayerPrefs.SetInt(strKey, n++);
			for (int i = 0; i < 5; i++)
				PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), i < 3 ? Units[2 - i] : "");
			string strProgress = Progress();

			play.Do("click WorldMap/Option");
			play.Do("click " + Screen + "CloudSave");
			// The Shadow shows while the save runs and hides after success, and exactly one json
			// snapshot lands in the store.
			Assert.True(Find(Screen + "CloudSave/Shadow").activeSelf);
			AnswerWhenAsked(play, GameData.LocaleText.CloudSaveConfirm, "yes");
			AnswerWhenAsked(play, GameData.LocaleText.SaveSuccess, "ok");
			Assert.False(Find(Screen + "CloudSave/Shadow").activeSelf);
			Assert.Single(Directory.GetFiles(GooglePlaySavedGamesManager.StorePath, "*.json"));

			// Zeroes everything the snapshot carries, so only a real load can bring the values
			// back.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 0);
			foreach (string strKey in IntKeys())
				PlayerPrefs.SetInt(strKey, 0);
			for (int i = 1; i <= 5; i++)
			{
				PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + i, "");
				PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + i, "");
			}
			// Moves the last save time back 3601 seconds, just over an hour, because a load within
			// an hour of a save is refused.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_LASTSAVEDTIME, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTSAVEDTIME) - 3601);

			GameObject oldScreen = Find("WorldMap/OptionScreenR");
			play.Do("click " + Screen + "CloudLoad");
			AnswerWhenAsked(play, GameData.LocaleText.CloudLoadConfirm, "yes");
			AnswerWhenAsked(play, GameData.LocaleText.LoadSuccess, "ok");
			play.Do("wait 0.1");
			// A successful load reloads WorldMap, which destroys the old screen object; Unity's
			// overloaded == then reports it as null.
			Assert.True(oldScreen == null);
			Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
			Assert.Equal(SavedGames.ProcessState.Process_None, Saves().GetIsInProcessed());
			Assert.Equal(strProgress, Progress());
		}
	}

	[Fact]
	public void CloudLoadReportsNoDataThenRefusesWithinAnHourOfASave()
	{
		using (Play play = Start(true))
		{
			// With no save, the load reports no data. Right after a save it is refused with the
			// wait message, and neither case leaves a busy state or the wait flag set.
			play.Do("click WorldMap/Option");
			play.Do("click " + Screen + "CloudLoad");
			AnswerWhenAsked(play, GameData.LocaleText.NoSavedData, "ok");
			CloudSave(play);
			play.Do("click " + Screen + "CloudLoad");
			AnswerWhenAsked(play, GameData.LocaleText.Wait10MinuteAfterLastSave, "ok");
			Assert.Equal(SavedGames.ProcessState.Process_None, Saves().GetIsInProcessed());
			Assert.False(GameData.Instance.IsWait());
		}
	}

	[Fact]
	public void OfflineAndSignedOutAttemptsFailAndFreeTheBusyState()
	{
		using (Play play = Start(false))
		{
			play.Do("click WorldMap/Option");
			// Offline, both operations fail after their confirm, and no store directory is ever
			// created.
			play.Do("click " + Screen + "CloudSave");
			AnswerWhenAsked(play, GameData.LocaleText.CloudSaveConfirm, "yes");
			AnswerWhenAsked(play, GameData.LocaleText.SaveFailed, "ok");
			play.Do("click " + Screen + "CloudLoad");
			AnswerWhenAsked(play, GameData.LocaleText.LoadFailed, "ok");
			Assert.False(Directory.Exists(GooglePlaySavedGamesManager.StorePath));

			// Signed out, direct calls fail too: the load shows LoadFailed, and
			// CreateNewSnapshot(false) leaves no busy state.
			GooglePlayConnection.Instance.Disconnect();
			Saves().LoadSavedGames();
			AnswerWhenAsked(play, GameData.LocaleText.LoadFailed, "ok");
			Saves().CreateNewSnapshot(false);
			Assert.Equal(SavedGames.ProcessState.Process_None, Saves().GetIsInProcessed());
			Assert.False(GameData.Instance.IsWait());

			// Signed out, the save button signs in first and then asks.
			play.Do("click " + Screen + "CloudSave");
			// Answering no ends the attempt with the session now connected and the state back to
			// idle.
			AnswerWhenAsked(play, GameData.LocaleText.CloudSaveConfirm, "no");
			Assert.True(GooglePlayConnection.Instance.IsConnected);
			Assert.Equal(SavedGames.ProcessState.Process_None, Saves().GetIsInProcessed());
		}
	}

	[Fact]
	public void OneCloudOperationAtATime()
	{
		using (Play play = Start(true))
		{
			play.Do("click WorldMap/Option");
			// With a busy state forced, every save and load path below must do nothing: no dialog
			// opens, the load Shadow stays up and the state is unchanged.
			Saves().SetIsInProcessed(SavedGames.ProcessState.Process_Save_InGacha);
			play.Do("click " + Screen + "CloudSave");
			play.Do("click " + Screen + "CloudLoad");
			Saves().CreateNewSnapshot();
			Saves().LoadSavedGames();
			// The real sleep gives any late answer time to arrive before the frames run.
			Thread.Sleep(300);
			play.Do("wait 0.3");
			Assert.Empty(AndroidDialog.Pending);
			Assert.True(Find(Screen + "CloudLoad/Shadow").activeSelf);
			Assert.Equal(SavedGames.ProcessState.Process_Save_InGacha, Saves().GetIsInProcessed());
		}
	}

	[Fact]
	public void ConflictKeepsTheOtherDevicesSnapshot()
	{
		using (Play play = Start(true))
		{
			play.Do("click WorldMap/Option");
			CloudSave(play);
			// A JSON copy of the current save data that differs only in golds is offered as the
			// other device's snapshot.
			SaveGameData other = JsonUtility.FromJson<SaveGameData>(JsonUtility.ToJson(GameData.Instance.saveGameData));
			other.save_key_golds = 777;
			GooglePlaySavedGamesManager.SimulateConflict(JsonUtility.ToJson(other));
			// Clearing the last save time keeps the load from being refused as too soon after the
			// save.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_LASTSAVEDTIME, 0);
			play.Do("click " + Screen + "CloudLoad");
			AnswerWhenAsked(play, GameData.LocaleText.CloudLoadConfirm, "yes");
			AnswerWhenAsked(play, GameData.LocaleText.LoadSuccess, "ok");
			// The conflict resolves to the other device's snapshot, so golds become 777 and the
			// log records the resolution.
			Assert.Equal(777, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Contains("resolved", play.Log.ToString());
		}
	}

	[Fact]
	public void FirstLaunchOffersTheCloudRestore()
	{
		using (Play play = Start(true))
		{
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 4321);
			play.Do("click WorldMap/Option");
			CloudSave(play);
			EngineHost.Reset();
			// Deleting the prefs file makes the next boot a first launch, which offers the cloud
			// restore without any click.
			File.Delete(EngineHost.PlayerPrefsPath);
			Shell.Boot();
			play.Do("wait 1");
			AnswerWhenAsked(play, GameData.LocaleText.CloudLoadConfirm, "yes");
			AnswerWhenAsked(play, GameData.LocaleText.LoadSuccess, "ok");
			Assert.Equal(4321, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
		}
	}

	[Fact]
	public void AJapaneseDeviceStartsInJapaneseAndEveryDeviceLanguageHasItsTexts()
	{
		// The device locale is read from LC_ALL, so the old value is put back in finally for the
		// tests that follow.
		string strLang = Environment.GetEnvironmentVariable("LC_ALL");
		try
		{
			Environment.SetEnvironmentVariable("LC_ALL", "ja_JP.UTF-8");
			using (Play play = Start(false))
			{
				Assert.Equal("ゴールドボックス", Find("Lobby/Buttons/GoldGacha/Title").GetComponent<UILabel>().text);
				play.Do("click WorldMap/Option");
				Assert.Equal("日本語", Find(Screen + "LanguageButton/Text").GetComponent<UILabel>().text);
				Assert.True(Find(Screen + "LanguagePopup/JA/Selected").activeSelf);
				play.Do("click " + Screen + "LanguageButton");
				// Each device setting is mapped to a popup code by getDeviceLocale. Choosing that
				// code must select and mark it and give every LocaleText and every skill a
				// non-empty text.
				foreach (string strDevice in new string[] { "en", "ko", "ja", "zh_TW", "zh_CN", "de", "it", "es", "fr", "id", "pt_BR", "vi", "tr", "th", "ru" })
				{
					Environment.SetEnvironmentVariable("LC_ALL", strDevice);
					string strCode = GameData.getDeviceLocale();
					play.Do("click " + Screen + "LanguagePopup/" + strCode);
					Assert.Equal(strCode, GameData.getLocale());
					Assert.True(Find(Screen + "LanguagePopup/" + strCode + "/Selected").activeSelf);
					Assert.NotEqual("", Find(Screen + "LanguageButton/Text").GetComponent<UILabel>().text);
					foreach (GameData.LocaleText text in Enum.GetValues(typeof(GameData.LocaleText)))
						Assert.NotEqual("", GameData.getTranslatedString(text));
					// Simplified and Traditional Chinese each read their own script.
					if (strDevice.StartsWith("zh"))
						Assert.Equal(strDevice == "zh_CN" ? "保存" : "儲存", GameData.getTranslatedString(GameData.LocaleText.Save));
					foreach (string strSkill in AutoXmlParser.Instance.getSheetAttributeList("skill", "index"))
					{
						// Skill text columns are named by the lower-cased code followed by
						// reference or description.
						Assert.NotEqual("", AutoXmlParser.Instance.getAttributeFind("skill", "index", strSkill, strCode.ToLower() + "reference"));
						Assert.NotEqual("", AutoXmlParser.Instance.getAttributeFind("skill", "index", strSkill, strCode.ToLower() + "description"));
					}
				}
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("LC_ALL", strLang);
		}
	}
}
