/*
 * Checks the stage map scene: selecting and playing stages, fuel cost, clear and lock marks,
 * refusals and the review popup. Enter boots a session, stores progress, fuel, a fuel cost of 10
 * and the world in PlayerPrefs, then loads StageMap_Earth. Because the scene reads those values
 * when it loads, tests reload it after every stored change. Stage turns a stage number into its
 * hierarchy path, and Shown, Scene and Common read back the resulting state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The stage map, stage select and play, and the review popup.</summary>
public class StageMapTests
{
	/// <summary>Boots, stores the progress and fuel, and enters the stage map scene.</summary>
	static Play Enter(int nLastClear, int nWorld, int nFuel = 100)
	{
		Play play = new Play();
		play.Do("wait 1");
		GameData.setLocale("EN");
		PlayerPrefs.SetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, nLastClear);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, nFuel);
		// This stored cost of 10 is what makes fuel 9 too little; entering through a world button
		// sets the cost to 1 instead.
		PlayerPrefs.SetInt(GameData.SAVE_KEY_FUELCONSUME, 10);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, nWorld);
		SceneManager.LoadScene("StageMap_Earth");
		play.Do("wait 1");
		return play;
	}

	static string Stage(int nStage)
	{
		// Ten stages per world: stage 12 gives 11 / 10 + 1 = 2, so World2, while stage 10 gives 9
		// / 10 + 1 = 1, so World1.
		return "StageMap/Maps/World" + ((nStage - 1) / 10 + 1) + "/Stages/Stage" + nStage;
	}

	static bool Shown(string strPath)
	{
		return Shell.Find(strPath).activeInHierarchy;
	}

	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	static UILabel Common()
	{
		// commonText is the label the stage map uses for refusal messages.
		return Object.FindObjectOfType<StageMap>().commonText;
	}

	[Fact]
	public void FirstClickSelectsSecondClickPlays()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1");
			GameData.setLocale("EN");
			PlayerPrefs.SetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, 2);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, 100);
			// Entering through the world button stores a cost of 1 and highlights stage 1 with
			// that cost.
			play.Do("click WorldMap/Background/World1");
			play.Do("wait 1");
			Assert.Equal("StageMap_Earth", Scene());
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUELCONSUME));
			string strScreen = play.Do("screen");
			Assert.Contains("StageMap/Fuel = \"100\"", strScreen);
			Assert.Contains("StageMap/FuelConsume = \"-1\"", strScreen);
			Assert.Contains(Stage(1) + "/Highlight/StageText = \"Stage 1 Fuel -1\"", strScreen);

			// A first click on a stage only selects it: the highlight text moves and no fuel is
			// spent.
			play.Do("click " + Stage(3));
			Assert.Equal("StageMap_Earth", Scene());
			Assert.Equal("Stage 3 Fuel -1", Shell.Find(Stage(3) + "/Highlight/StageText").GetComponent<UILabel>().text);
			Assert.Equal(100, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));

			UILabel lblLoading = Object.FindObjectOfType<StageMap>().lblFirstBattleLoading;
			Assert.False(lblLoading.gameObject.activeSelf);
			Assert.DoesNotContain("Exception", play.Log.ToString());
			// A second click on the selected stage plays it. It loads the scene named by the
			// stored stage index, spends one fuel, stores the stage number and button flag, and
			// shows the first battle loading text.
			play.Do("click " + Stage(3));
			Assert.Equal("111003", Scene());
			Assert.Equal(99, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));
			Assert.Equal("111003", PlayerPrefs.GetString(GameData.SAVE_KEY_STAGEINDEX));
			Assert.Equal(3, PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE));
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_ISPLAYERBUTTONPRESSED));
			Assert.Equal("Loading the first battle...", lblLoading.text);

			// A later play in the same launch, from the play button: fuel spent, no loading text.
			SceneManager.LoadScene("StageMap_Earth");
			play.Do("wait 1");
			lblLoading = Object.FindObjectOfType<StageMap>().lblFirstBattleLoading;
			play.Do("click " + Stage(2));
			play.Do("click StageMap/PlayButton");
			Assert.Equal("111002", Scene());
			Assert.Equal(98, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));
			Assert.Equal("", lblLoading.text);
		}
	}

	[Fact]
	public void MarksFollowTheLastClearedStageAndTheCurrentStageIsHighlighted()
	{
		// With stage 12 last cleared in world 2: stages up to 12 are marked clear, 13 is next with
		// its effects, 14 is locked, and world 1's map is hidden.
		using (Play play = Enter(12, 2))
		{
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTSTAGE, 12);
			SceneManager.LoadScene("StageMap_Earth");
			play.Do("wait 1");
			Assert.False(Shown("StageMap/Maps/World1"));
			Assert.True(Shown(Stage(11) + "/ClearMark") && Shown(Stage(12) + "/ClearText") && Shown(Stage(12) + "/Light"));
			Assert.False(Shown(Stage(12) + "/LockMark") || Shown(Stage(12) + "/CircleEffect"));
			Assert.True(Shown(Stage(13) + "/CircleEffect") && Shown(Stage(13) + "/Light") && Shown(Stage(13) + "/CourseLight"));
			Assert.False(Shown(Stage(13) + "/ClearMark") || Shown(Stage(13) + "/LockMark"));
			Assert.True(Shown(Stage(14) + "/LockMark"));
			Assert.False(Shown(Stage(14) + "/Light") || Shown(Stage(14) + "/CourseLight") || Shown(Stage(14) + "/ClearMark"));
			Assert.True(Shown(Stage(12) + "/Highlight"));

			// A current stage of another world highlights the world's first stage.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTSTAGE, 3);
			SceneManager.LoadScene("StageMap_Earth");
			play.Do("wait 1");
			Assert.True(Shown(Stage(11) + "/Highlight"));
		}
		// No stored world (never through a world button): the goods show and refresh, and no map does.
		using (Play play = Enter(0, -1))
		{
			Assert.Equal("100", Object.FindObjectOfType<StageMap>().lblFuel.text);
			Assert.False(Shown("StageMap/Maps/World1"));
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 1234);
			play.Do("wait 1.1");
			Assert.Equal("1,234", Object.FindObjectOfType<StageMap>().lblGold.text);
		}
	}

	[Fact]
	public void PlayRefusesTooLittleFuelAComingSoonStageAndALockedStage()
	{
		using (Play play = Enter(53, 6, 9))
		{
			// Fuel 9 against a cost of 10: the second click is refused with a message, and the
			// fuel stays at 9.
			play.Do("click " + Stage(54));
			play.Do("click " + Stage(54));
			Assert.Equal("StageMap_Earth", Scene());
			Assert.Equal("Not enough fuel.", Common().text);
			Assert.True(Common().gameObject.activeSelf);
			Assert.Equal(9, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));

			// Stages 56 on have an empty stageopen: the play button tells so before the lock is checked.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, 100);
			play.Do("click " + Stage(56));
			play.Do("click StageMap/PlayButton");
			Assert.Equal("This stage is coming soon.", Common().text);

			// A stage past the next one: neither its second click nor the play button starts it (no new message).
			play.Do("wait 3");
			// The 3 s wait lets the earlier message hide, so an inactive label proves no new one
			// was shown.
			play.Do("click " + Stage(55));
			play.Do("click " + Stage(55));
			play.Do("click StageMap/PlayButton");
			Assert.Equal("StageMap_Earth", Scene());
			Assert.False(Common().gameObject.activeSelf);
			Assert.Equal(100, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));
			// Reading back the -1 default shows that no current stage was ever stored.
			Assert.Equal(-1, PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE, -1));
		}
	}

	[Fact]
	public void BackButtonAndBackKeyReturnToTheWorldMap()
	{
		using (Play play = Enter(2, 1))
		{
			play.Do("click StageMap/BackButton");
			play.Do("wait 0.1");
			Assert.Equal("WorldMap", Scene());
			play.Do("wait 1");
			play.Do("click WorldMap/Background/World1");
			play.Do("wait 1");
			Assert.Equal("StageMap_Earth", Scene());
			play.Do("key escape");
			play.Do("wait 0.1");
			Assert.Equal("WorldMap", Scene());
		}
	}

	[Fact]
	public void ReviewPopupAsksOnceAfterTheThirdClearedStage()
	{
		using (Play play = Enter(2, 1))
		{
			Assert.False(Shown("StageMap/ReviewPopup"));
			// Raising the last cleared stage to 3 and reloading brings up the popup. No stores the
			// confirmed flag without opening a URL, so later loads skip the popup.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, 3);
			SceneManager.LoadScene("StageMap_Earth");
			play.Do("wait 1");
			Assert.Contains("StageMap/ReviewPopup/Text = \"Enjoying the game? Please leave a review.\"", play.Do("screen"));
			play.Do("click StageMap/ReviewPopup/NoButton");
			Assert.False(Shown("StageMap/ReviewPopup"));
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_REVIEWCONFIRMED));
			Assert.DoesNotContain("OpenURL", play.Log.ToString());
			SceneManager.LoadScene("StageMap_Earth");
			play.Do("wait 1");
			Assert.False(Shown("StageMap/ReviewPopup"));

			// Asked again (the flag cleared), Yes opens the store page.
			PlayerPrefs.DeleteKey(GameData.SAVE_KEY_REVIEWCONFIRMED);
			SceneManager.LoadScene("StageMap_Earth");
			play.Do("wait 1");
			play.Do("click StageMap/ReviewPopup/YesButton");
			Assert.Contains("Application.OpenURL market://", play.Log.ToString());
			Assert.False(Shown("StageMap/ReviewPopup"));
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_REVIEWCONFIRMED));
		}
	}
}
