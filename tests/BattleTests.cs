/*
 * Drives whole battle stages through the Play harness, which feeds the game scripted commands
 * ("click", "tap", "wait", "key", "type", "screen") and returns the screen as text for the
 * asserts. Enter brings each test into a stage: it writes the squad and progress to PlayerPrefs,
 * walks the same scene route a player takes, and asserts the stage scene loaded. Squad, StatBar
 * and Find then reach into the running game. The tests share PlayerPrefs and singletons such as
 * GameManager.instance, PathNavigation.instance and Global.currentMode, so each test checks state
 * only after the command that changes it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Slot number and icon path are appended to this prefix, so Bar + "3/UnitIcon3/Skill" becomes
	/// "HUD/Controls/AbilitySetR/Slot3/UnitIcon3/Skill".
	/// </summary>
	const string Bar = "HUD/Controls/AbilitySetR/Slot";

	/// <summary>Equips the squad in the save and enters the stage as a player does: from a battle, give up, and from a
	/// stage map go back to the world map; there the stage's world button (which pools the squad), then the stage and play.</summary>
	internal static void Enter(Play play, int nStage, params string[] units)
	{
		// Lets the scene that is already loaded settle before its name decides the route out of
		// it.
		play.Do("wait 1");
		// Stage scenes are named 111000 plus the stage number (the final assert checks this), so a
		// name starting with "111" means a battle is still open.
		if (SceneManager.GetActiveScene().name.StartsWith("111"))
		{
			UIManager.instance.GiveUp();
			play.Do("wait 1");
		}
		if (SceneManager.GetActiveScene().name.StartsWith("StageMap"))
		{
			play.Do("click StageMap/BackButton");
			play.Do("wait 1");
		}
		// Each of the five slot keys (suffixed 1 to 5) is written. Slots past the given units get
		// "", so a shorter squad doesn't keep units from an earlier test: two units leave slots 3
		// to 5 empty.
		for (int i = 0; i < 5; i++)
			PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), i < units.Length ? units[i] : "");
		PlayerPrefs.SetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, units.Length);
		// Raises the last clear to the stage before this one so the stage can be picked, and never
		// lowers it. Entering stage 10 with 3 cleared stores 9; entering stage 1 keeps 3.
		PlayerPrefs.SetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, Mathf.Max(nStage - 1, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE)));
		// Ten stages per world. Stage 10 gives (9 / 10) + 1 = World1, and stage 11 gives World2.
		string strWorld = "World" + ((nStage - 1) / 10 + 1);
		play.Do("click WorldMap/Background/" + strWorld);
		play.Do("wait 1");
		// When the world button has already put this stage on the play button (for example
		// "111003"), the stage click is skipped.
		if (Object.FindObjectOfType<WorldMapPlayButton>().strStage != "" + (111000 + nStage))
			play.Do("click StageMap/Maps/" + strWorld + "/Stages/Stage" + nStage);
		play.Do("click StageMap/PlayButton");
		// The short wait gives the stage scene time to load before its name is asserted.
		play.Do("wait 0.1");
		Assert.Equal("" + (111000 + nStage), SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Default squad used by tests that don't care about its makeup.
	/// </summary>
	static void Enter(Play play, int nStage)
	{
		Enter(play, nStage, "Knight_1_5", "Tanker_3_5", "Dealer_7_5");
	}

	/// <summary>Enter, then the briefing closed.</summary>
	internal static void Fight(Play play, int nStage, params string[] units)
	{
		Enter(play, nStage, units);
		play.Do("click HUD/HelpWindow/Close");
	}

	/// <summary>
	/// Index is the zero-based place on the path: 0 is the lead. After a sale leaves a slot empty
	/// the result can be null.
	/// </summary>
	internal static Unit Squad(int i)
	{
		return PathNavigation.instance.GetUnit(i);
	}

	/// <summary>
	/// Reads the private unitStat field by reflection and returns its GameObject. Tests use it to
	/// check whether a unit's stat bar is shown and where it stands.
	/// </summary>
	internal static GameObject StatBar(BaseUnit unit)
	{
		return ((Component)typeof(BaseUnit).GetField("unitStat", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(unit)).gameObject;
	}

	/// <summary>
	/// Stage 1 starts in briefing: the squad holds still and the stat bars stay hidden until the
	/// help window is closed. Then the lead walks forward and CameraBase stays on it.
	/// </summary>
	[Fact]
	public void StageStartsInBriefingFromItsRowWithThePooledSquad()
	{
		using (Play play = new Play())
		{
			// Written before Enter, so the tanker pooled for the stage carries level 3; the later
			// 330 HP expectation rests on this.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + "Tanker_3_5", 3);
			Enter(play, 1);
			Assert.NotNull(GameObject.Find("111001(Clone)"));
			Assert.Equal(Objective.Destroy, GameManager.instance.LevelObjective);
			Assert.Equal(200, GameManager.instance.TargetScore);
			Assert.Equal(GameMode.Briefing, Global.currentMode);
			Assert.Equal(330f, Squad(1).HP);
			Assert.True(GameObject.Find("Background Audio Source").GetComponent<AudioSource>().isPlaying);
			string screen = play.Do("screen");
			Assert.Contains(Bar + "1/UnitIcon1/Robot [icon_knight_1]", screen);
			Assert.Contains(Bar + "3/UnitIcon3/Skill [skillIcon_TARGET]", screen);

			// Captured during briefing. A second later the lead must still be exactly here,
			// because no movement runs before Play mode.
			Vector3 start = Squad(0).transform.position;
			play.Do("wait 1");
			Assert.Equal(start, Squad(0).transform.position);
			Assert.False(StatBar(Squad(2)).activeSelf);
			play.Do("click HUD/HelpWindow/Close");
			Assert.Equal(GameMode.Play, Global.currentMode);
			play.Do("wait 3");
			Assert.True(Squad(0).transform.position.z > start.z + 5);
			Assert.True(Vector3.Distance(Squad(0).transform.position, GameObject.Find("CameraBase").transform.position) < 0.1f);
			Assert.True(StatBar(Squad(2)).activeSelf);
		}
	}

	/// <summary>
	/// Tactic mode freezes the squad, and a tap on the junction rewires the path. After Play
	/// resumes, neighbours keep their spacing and the lead ends up on the west branch.
	/// </summary>
	[Fact]
	public void SquadKeepsItsGapsAndTakesTheBranchTappedInTacticView()
	{
		using (Play play = new Play())
		{
			Enter(play, 1);
			play.Do("click HUD/HelpWindow/Close");
			play.Do("wait 2");
			play.Do("click HUD/Controls/TacticR");
			Assert.Equal(GameMode.Tactic, Global.currentMode);
			Assert.Contains("HUD/Controls/TacticR [TACT_ON]", play.Do("screen"));
			Vector3 frozen = Squad(0).transform.position;
			play.Do("tap Nodes/Junction");
			// The tap changes the node two steps after StartNode, which is the branch the squad
			// will follow.
			Assert.Equal("West", PathManager.instance.StartNode.NextNode.NextNode.name);
			play.Do("wait 1");
			Assert.Equal(frozen, Squad(0).transform.position);
			play.Do("click HUD/Controls/TacticR");
			Assert.Equal(GameMode.Play, Global.currentMode);

			// Samples every 0.5 s for 4 s that each adjacent pair stays 2.9 to 5.1 apart. The
			// check after the loop expects the first gap to have closed to at most 4.1.
			for (int n = 0; n < 8; n++)
			{
				play.Do("wait 0.5");
				for (int i = 1; i < 3; i++)
					Assert.InRange(Vector3.Distance(Squad(i - 1).transform.position, Squad(i).transform.position), 2.9f, 5.1f);
			}
			Assert.InRange(Vector3.Distance(Squad(0).transform.position, Squad(1).transform.position), 2.9f, 4.1f);
			play.Do("click HUD/Controls/Stop");
			frozen = Squad(0).transform.position;
			play.Do("wait 1");
			Assert.Equal(frozen, Squad(0).transform.position);
			play.Do("click HUD/Controls/Go");
			play.Do("wait 2");
			// An x below 12 is the test's marker for the west branch.
			Assert.True(Squad(0).transform.position.x < 12, "lead on the west branch: " + Squad(0).transform.position);
		}
	}

	/// <summary>
	/// A bare object with a collider on the Enemy layer, placed at (16, 0, 12), halts the lead
	/// short of it with bIsCollision set. Once the object is destroyed the lead moves on.
	/// </summary>
	[Fact]
	public void LeadStopsWhileSomethingBlocksTheWay()
	{
		using (Play play = new Play())
		{
			Enter(play, 3);
			GameObject block = new GameObject("Block");
			block.layer = LayerMask.NameToLayer("Enemy");
			block.AddComponent<BoxCollider>();
			block.AddComponent<BaseUnit>().HP = 1;
			block.transform.position = new Vector3(16, 0, 12);
			play.Do("click HUD/HelpWindow/Close");
			play.Do("wait 4");
			float z = Squad(0).transform.position.z;
			Assert.InRange(z, 7f, 8.6f);
			Assert.True(Squad(0).bIsCollision);
			Object.Destroy(block);
			play.Do("wait 2");
			Assert.True(Squad(0).transform.position.z > z + 1);
		}
	}

	/// <summary>
	/// Fast forward doubles timeScale. Escape pauses at 0 and hides the controls, options typed
	/// there land in PlayerPrefs, and a second escape brings back the 2x. The help window pauses
	/// the game and switches tabs.
	/// </summary>
	[Fact]
	public void FastForwardBackKeyOptionsAndHelpTabs()
	{
		using (Play play = new Play())
		{
			Enter(play, 1);
			play.Do("click HUD/HelpWindow/Close");
			play.Do("click HUD/Controls/FastFowardR");
			Assert.Equal(2f, Time.timeScale);
			Assert.Contains("FastFowardR/On [FF_ON]", play.Do("screen"));
			play.Do("key escape");
			Assert.Equal(0f, Time.timeScale);
			Assert.DoesNotContain("HUD/Controls", play.Do("screen"));
			play.Do("type HUD/OptionScreenR/Music -20");
			play.Do("type HUD/OptionScreenR/Sound -30");
			play.Do("type HUD/OptionScreenR/Vibration on");
			play.Do("key escape");
			Assert.Equal(2f, Time.timeScale);
			Assert.Equal(-20f, PlayerPrefs.GetFloat(GameData.SAVE_KEY_MUSICVOL));
			Assert.Equal(-30f, PlayerPrefs.GetFloat(GameData.SAVE_KEY_SOUNDVOL));
			Assert.Equal("True", PlayerPrefs.GetString(GameData.SAVE_KEY_VIBRATION));
			play.Do("click HUD/Controls/FastFowardR");
			Assert.Equal(1f, Time.timeScale);

			play.Do("click HUD/Controls/Help");
			Assert.Equal(GameMode.Pause, Global.currentMode);
			play.Do("click HUD/HelpWindow/ButtonTilt");
			string screen = play.Do("screen");
			Assert.Contains("HUD/HelpWindow/TabTilt/Text", screen);
			Assert.DoesNotContain("HUD/HelpWindow/TabSkill", screen);
			play.Do("click HUD/HelpWindow/ButtonZoomIn");
			Assert.Contains("HUD/HelpWindow/Hilight [active_type_002]", play.Do("screen"));
			play.Do("click HUD/HelpWindow/Close");
			Assert.Equal(GameMode.Play, Global.currentMode);
		}
	}

	/// <summary>
	/// Modes stack. Tactic opened over Briefing pops back to Briefing, not to Play.
	/// </summary>
	[Fact]
	public void ModesStackAndPopBackToTheModeBefore()
	{
		using (Play play = new Play())
		{
			Enter(play, 1);
			play.Do("click HUD/Controls/TacticR");
			Assert.Equal(GameMode.Tactic, Global.currentMode);
			play.Do("click HUD/Controls/TacticR");
			Assert.Equal(GameMode.Briefing, Global.currentMode);
			play.Do("click HUD/HelpWindow/Close");
			Assert.Equal(GameMode.Play, Global.currentMode);

			// With this save key gone, the Tactic button leaves the mode at Play; the test relies
			// on the key gating it.
			PlayerPrefs.DeleteKey(GameData.SAVE_KEY_ISPLAYERBUTTONPRESSED);
			play.Do("click HUD/Controls/TacticR");
			Assert.Equal(GameMode.Play, Global.currentMode);
		}
	}

	/// <summary>
	/// GameObject.Find returns null for a missing name, so this throws NullReferenceException
	/// rather than returning null.
	/// </summary>
	internal static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// Pickups show on the HUD as soon as they are tapped, but fuel reaches the save only when the
	/// stage is won. Win saves gold, score and the clear, and Next loads stage 2 and takes the fuel
	/// cost.
	/// </summary>
	[Fact]
	public void StageOneIsFoughtToAWinItsPickupsCountOnceTheClearIsSavedAndNextGoesOn()
	{
		using (Play play = new Play())
		{
			Enter(play, 1);
			Assert.Same(GameData.unitPool["Knight_1_5"], Squad(0).gameObject);
			int nFuel = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL);
			play.Do("click HUD/HelpWindow/Close");
			play.Do("wait 0.3");
			string screen = play.Do("screen");
			Assert.DoesNotContain("Crate7000000002", screen);
			Assert.Contains("Impact(Clone)/Sprite [impact]", screen);
			Assert.Contains("Gold(Clone)/Sprite [gold]", screen);
			// Two objects count toward this stage's Destroy objective.
			Assert.Equal(2, GameManager.instance.TotalObjectsToDestroy);
			play.Do("wait 3.7");
			play.Do("tap Gold(Clone)");
			Assert.Contains("HUD/RewardToast/Amount = \"x100\"", play.Do("screen"));
			play.Do("tap Fuel(Clone)");
			Assert.Contains("HUD/Fuel = \"" + (nFuel + 2) + "\"", play.Do("screen"));
			// The HUD already shows +2 here, but the saved fuel is unchanged until the win.
			Assert.Equal(nFuel, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));
			play.Do("wait 14");
			Assert.Equal(GameMode.Win, Global.currentMode);
			screen = play.Do("screen");
			Assert.Contains("HUD/ResultScreenR/Title = \"Level Completed\"", screen);
			Assert.Contains("HUD/ResultScreenR/Gold = \"400\"", screen);
			Assert.Equal(nFuel + 2, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));
			Assert.Equal(2000 + 200 + 200, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Equal(200, PlayerPrefs.GetInt(GameData.SAVE_KEY_SCORE));
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE));

			play.Do("click HUD/ResultScreenR/Next");
			play.Do("wait 0.1");
			Assert.Equal("111002", SceneManager.GetActiveScene().name);
			Assert.Equal(2, PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE));
			Assert.Equal(nFuel + 2 - PlayerPrefs.GetInt(GameData.SAVE_KEY_FUELCONSUME), PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL));
		}
	}

	/// <summary>
	/// Traces damage through the shield and defence. A shield hit costs SP at one seventh of the
	/// damage, so 70 damage takes 10 SP and HP stays 220. The second hit is sized to drain the rest
	/// of the SP with 50 points left over, and the test expects that overflow less 7 defence (43)
	/// to come off HP.
	/// </summary>
	[Fact]
	public void DamageGoesThroughShieldThenDefenceAndDropsFollowTheirOdds()
	{
		using (Play play = new Play())
		{
			Enter(play, 1);
			Unit knight = Squad(0);
			Assert.True(knight.HasShield);
			float sp = knight.SP;
			knight.ApplyDamage(70);
			Assert.Equal(sp - 70 / 7, knight.SP);
			Assert.Equal(220, knight.HP);
			knight.ApplyDamage(7 * (sp - 10 + 50));
			Assert.Equal(0, knight.SP);
			Assert.Equal(220 - (50 - 7), knight.HP);

			// With dropProb 0 the first crate drops nothing, so the gold seen must come from the
			// second crate.
			Find<DropBox>("Crate7000000001").dropProb = 0;
			Find<DropBox>("Crate7000000001").ApplyDamage(100);
			Find<DropBox>("Crate7000000002").ApplyDamage(100);
			play.Do("wait 0.1");
			string screen = play.Do("screen");
			Assert.DoesNotContain("Fuel(Clone)", screen);
			Assert.Contains("Gold(Clone)", screen);
		}
	}

	/// <summary>
	/// Plays out several outcomes in one run. A Destroy stage is won when its counted targets fall;
	/// an Escort stage is lost when the escorted unit dies; a GetToDestination stage is won on
	/// arrival. A replay pays the smaller reward and leaves the last clear alone. The tenth clear
	/// unlocks map 1 and its achievement, and a reboot keeps both.
	/// </summary>
	[Fact]
	public void EachObjectiveEndsItsStageAReplayPaysTheSecondRewardAndTheTenthClearUnlocksAMap()
	{
		using (Play play = new Play())
		{
			Enter(play, 1);
			play.Do("click HUD/HelpWindow/Close");
			Find<Tower>("Wreck80000001").ApplyDamage(100);
			// The wreck is not counted: the total stays at 2 after it falls.
			Assert.Equal(2, GameManager.instance.TotalObjectsToDestroy);
			Find<EnemyUnit>("Enemy]mob01").ApplyDamage(100);
			Assert.Equal(1, GameManager.instance.TotalObjectsToDestroy);
			Find<Tower>("Turret90000001").ApplyDamage(1000);
			play.Do("wait 0.1");
			Assert.Equal(GameMode.Win, Global.currentMode);

			Enter(play, 2);
			Assert.Equal(Objective.Escort, GameManager.instance.LevelObjective);
			Assert.Equal(0, GameManager.instance.TotalObjectsToDestroy);
			play.Do("click HUD/HelpWindow/Close");
			Find<EnemyUnit>("Enemy]mob01").ApplyDamage(100);
			// Squad slot 1 is the escorted unit, so its death loses the stage even though the
			// enemy is dead.
			Squad(1).ApplyDamage(10000);
			play.Do("wait 3");
			Assert.Equal(GameMode.Lose, Global.currentMode);
			string screen = play.Do("screen");
			Assert.Contains("HUD/ResultScreenR/Title = \"Level Failed\"", screen);
			Assert.Contains("HUD/ResultScreenR/Next/Label = \"Retry\"", screen);
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE));
			play.Do("click HUD/ResultScreenR/Next");
			play.Do("wait 0.1");
			Assert.Equal("111002", SceneManager.GetActiveScene().name);

			Enter(play, 3);
			Assert.Equal(Objective.GetToDestination, GameManager.instance.LevelObjective);
			play.Do("click HUD/HelpWindow/Close");
			// Thirty seconds is the time allowed for the squad to walk stage 3 to its destination
			// unaided.
			play.Do("wait 30");
			Assert.Equal(GameMode.Win, Global.currentMode);
			Assert.Equal(3, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE));

			// A replay pays the second reward and keeps the last clear; Next then wants its fuel.
			Enter(play, 1);
			// A target score of 50 rather than 200 marks stage 1 as a replay.
			Assert.Equal(50, GameManager.instance.TargetScore);
			int nGolds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS), nScore = PlayerPrefs.GetInt(GameData.SAVE_KEY_SCORE);
			play.Do("click HUD/HelpWindow/Close");
			Find<EnemyUnit>("Enemy]mob01").ApplyDamage(100);
			Find<Tower>("Turret90000001").ApplyDamage(1000);
			play.Do("wait 5");
			Assert.Contains("HUD/ResultScreenR/Gold = \"120\"", play.Do("screen"));
			Assert.Equal(nGolds + 50 + 20 + 50, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Equal(nScore + 50, PlayerPrefs.GetInt(GameData.SAVE_KEY_SCORE));
			Assert.Equal(3, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE));
			// Emptying fuel makes Next show NotEnoughFuel and fall back to StageMap_Earth instead
			// of loading stage 2.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, 0);
			play.Do("click HUD/ResultScreenR/Next");
			Assert.Contains("HUD/CommonText = \"" + GameData.getTranslatedString(GameData.LocaleText.NotEnoughFuel), play.Do("screen"));
			play.Do("wait 1.2");
			Assert.Equal("StageMap_Earth", SceneManager.GetActiveScene().name);

			// The tenth clear unlocks the next map and its achievement.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, 30);
			Enter(play, 10);
			play.Do("click HUD/HelpWindow/Close");
			Find<EnemyUnit>("Enemy]mob01").ApplyDamage(100);
			Find<Tower>("Turret90000001").ApplyDamage(1000);
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARMAP));
			Assert.Contains("ACHIEVEMENT_ID_MAP_1", play.Log.ToString());
			Assert.Equal(10, PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE));

			// The service keeps them over a restart, as the prefs keep the clear.
			EngineHost.Reset();
			Shell.Boot();
			play.Log.Clear();
			play.Do("wait 1");
			play.Do("click WorldMap/Option");
			play.Do("click WorldMap/OptionScreenR/Leaderboard");
			play.Do("click WorldMap/OptionScreenR/Achievements");
			Assert.Contains("Google Play leaderboard LEADERBOARD_ID: best score " + PlayerPrefs.GetInt(GameData.SAVE_KEY_SCORE), play.Log.ToString());
			Assert.Contains("Google Play achievements: ACHIEVEMENT_ID_MAP_1", play.Log.ToString());
		}
	}

	/// <summary>
	/// Restart from the pause screen reloads the same stage in briefing, puts timeScale back from
	/// the pause's 0 to 1, and keeps the same two squad units.
	/// </summary>
	[Fact]
	public void RestartFromThePauseScreenReloadsTheStageWithItsSquad()
	{
		using (Play play = new Play())
		{
			Fight(play, 1, "Knight_1_5", "Tanker_3_5");
			play.Do("wait 3");
			play.Do("key escape");
			Assert.Equal(0f, Time.timeScale);
			play.Do("click HUD/OptionScreenR/Restart");
			play.Do("wait 0.1");
			Assert.Equal("111001", SceneManager.GetActiveScene().name);
			Assert.Equal(GameMode.Briefing, Global.currentMode);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("Knight_1_5", Squad(0).name);
			Assert.Equal("Tanker_3_5", Squad(1).name);
		}
	}

	/// <summary>
	/// A skill costs about 30 SP (110 down to 80 or 81) and sets a cooldown of about 15 s. With 10
	/// SP the lead's skill selects nothing. A destroyed unit can be repaired from its icon for 250
	/// gold, so 100 gold is refused and 300 leaves 50.
	/// </summary>
	[Fact]
	public void SkillsWantTheirSpAndCooldownAndADestroyedUnitIsRepairedForGold()
	{
		using (Play play = new Play())
		{
			Enter(play, 1, "Knight_1_5", "Tanker_3_5", "Dealer_7_4");
			Assert.Equal(110f, Squad(2).TotalSP);
			play.Do("click HUD/HelpWindow/Close");
			play.Do("wait 2");
			play.Do("click " + Bar + "3/UnitIcon3/Skill");
			Assert.Contains("HUD/SkillPopup/Description = \"Units in the area a", play.Do("screen"));
			play.Do("tap Units/Slot 1/Knight_1_5");
			Assert.InRange(Squad(2).SP, 80f, 81f);
			Assert.InRange(Squad(2).skill_Delay, 14.5f, 15f);
			Assert.Contains("AddUnit other.gameObject.name=Knight_1_5", play.Log.ToString());
			// The second click on the same skill button closes the dealer's skill, so the knight's
			// skill click that follows starts from nothing selected.
			play.Do("click " + Bar + "3/UnitIcon3/Skill");
			Squad(0).SP = 10;
			play.Do("click " + Bar + "1/UnitIcon1/Skill");
			Assert.Null(GameManager.instance.GetSelectedUIElement());

			Squad(0).ApplyDamage(100000);
			play.Do("wait 1");
			Assert.Contains("Slot3/UnitIcon1/Destroyed [destroyed]", play.Do("screen"));
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 100);
			play.Do("click " + Bar + "3/UnitIcon1");
			Assert.Contains("HUD/CommonText = \"" + GameData.getTranslatedString(GameData.LocaleText.NotEnoughGold), play.Do("screen"));
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 300);
			play.Do("click " + Bar + "3/UnitIcon1");
			Assert.Equal(50, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Equal(220f, PathNavigation.instance.GetUnit(2).HP);
		}
	}
}
