/*
 * Drives the hangar lobby through shell clicks and checks both its labels and the PlayerPrefs it
 * saves. Start either lets the game seed a fresh save or writes a save that owns the given units,
 * with the first equipped in slot 1, before booting; either way it waits for the lobby to settle.
 * OpenList opens the unit list for lobby slot 1, and Cards reads each listed node's unit name from
 * its HaveUnit key. The tests cover first-start seeding, the list's tabs and sorting, equipping,
 * selling, shutter purchases, leaving for battle, the gacha with a fixed random source, coupons
 * and the back key.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyTests
{
	/// <summary>Random.value fixed, Random.Range at its minimum (the first type and row).</summary>
	class FixedRandom : System.Random
	{
		public double fValue;
		public override double NextDouble() { return fValue; }
		public override int Next(int nMin, int nMax) { return nMin; }
	}

	static Play Start(params string[] strOwned)
	{
		// With owned units, Play is created unbooted so the save can be written first and then
		// read by Shell.Boot.
		Play play = new Play(strOwned.Length == 0);
		if (strOwned.Length > 0)
		{
			PlayerPrefs.SetInt("HaveUnitCount", strOwned.Length);
			for (int i = 0; i < strOwned.Length; i++)
				PlayerPrefs.SetString("HaveUnit" + (i + 1), strOwned[i]);
			PlayerPrefs.SetInt("IsIn_character_1", 1);
			PlayerPrefs.SetString("EquipedUnit1", strOwned[0]);
			Shell.Boot();
		}
		play.Do("wait 1.5");
		return play;
	}

	static MainScene Lobby()
	{
		return Object.FindObjectOfType<MainScene>();
	}

	static string Text(string strPath)
	{
		return Shell.Find(strPath).GetComponent<UILabel>().text;
	}

	static UnitListPopup OpenList(Play play)
	{
		play.Do("click Lobby/Buttons/Inventory");
		play.Do("click Lobby/Invent/Slot1");
		return Shell.Find("Lobby/UnitListPopup").GetComponent<UnitListPopup>();
	}

	static string[] Cards(UnitListPopup popup)
	{
		// Each node holds the PlayerPrefs key of its owned-unit slot, and that key's value is the
		// unit's name.
		return popup.unitList.Select(node => PlayerPrefs.GetString(node.strHaveUnitSlot)).ToArray();
	}

	[Fact]
	public void FirstStartSeedsTheSaveAndASecondStartKeepsIt()
	{
		using (Play play = Start())
		{
			// First-start values: 2000 gold, 30 fuel, no diamonds, Knight_1_1 and Tanker_4_1 in
			// the first two slots, and the saved-games check logged.
			Assert.Equal(2000, PlayerPrefs.GetInt("Golds"));
			Assert.Equal(30, PlayerPrefs.GetInt("Fuel"));
			Assert.Equal(0, PlayerPrefs.GetInt("Diamonds"));
			Assert.Equal("Knight_1_1", PlayerPrefs.GetString("EquipedUnit1"));
			Assert.Equal("Tanker_4_1", PlayerPrefs.GetString("EquipedUnit2"));
			Assert.Contains("ChechSavedGames", play.Log.ToString());
			Assert.Equal("2,000", Text("Lobby/Gold"));
			// The fuel cost reads -1 with the starting squad and -0 once no unit is equipped, as
			// the battle test shows.
			Assert.Equal("-1", Text("Lobby/FuelConsume"));
			play.Do("click Lobby/Buttons/Inventory");
			Assert.Equal("LV.1", Text("Lobby/Invent/Slot2/Info/Level"));

			PlayerPrefs.SetInt("Golds", 1500);
			// The gold label follows PlayerPrefs within a second, without any click.
			play.Do("wait 1");
			Assert.Equal("1,500", Text("Lobby/Gold"));

			play.Log.Clear();
			// A second boot on the same storage neither seeds the save again nor logs the
			// saved-games check.
			EngineHost.Reset();
			Shell.Boot();
			play.Do("wait 1.5");
			Assert.DoesNotContain("ChechSavedGames", play.Log.ToString());
			Assert.Equal("1,500", Text("Lobby/Gold"));
		}
	}

	[Fact]
	public void UnitListOpensOnTheSlotsTabSwitchesTabsAndSorts()
	{
		using (Play play = Start("Knight_1_1", "Knight_1_5", "Tanker_4_1", "Knight_1_3"))
		{
			UnitListPopup popup = OpenList(play);
			Assert.Equal("knight", popup.strSelectedUnitType);
			// The list opens on the knight tab, newest owned first: 1_3, 1_5, 1_1 from the owned
			// order 1_1, 1_5, 1_3. Sorting by Class puts the highest trailing number first.
			Assert.Equal(new[] { "Knight_1_3", "Knight_1_5", "Knight_1_1" }, Cards(popup));
			play.Do("click Lobby/UnitListPopup/SortButton");
			play.Do("click Lobby/UnitListPopup/SortBox/Class");
			Assert.Equal(new[] { "Knight_1_5", "Knight_1_3", "Knight_1_1" }, Cards(popup));
			play.Do("click Lobby/UnitListPopup/Tabs/Tanker");
			Assert.Equal(new[] { "Tanker_4_1" }, Cards(popup));
			play.Do("click Lobby/UnitListPopup/Close");
			Assert.False(popup.gameObject.activeSelf);
		}
	}

	[Fact]
	public void EquipAndUnequipFollowTheSlotAndTheCount()
	{
		using (Play play = Start())
		{
			OpenList(play);
			// Equip toggles. On the slot's own unit it unequips: EquipedUnit1 becomes empty, the
			// count drops from 2 to 1 and the slot's info is hidden. A second click equips the
			// unit again.
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Equip");
			Assert.Equal("", PlayerPrefs.GetString("EquipedUnit1"));
			Assert.Equal(1, PlayerPrefs.GetInt("EquipedUnitCount"));
			Assert.False(Shell.Find("Lobby/Invent/Slot1/Info").activeSelf);
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Equip");
			Assert.Equal("Knight_1_1", PlayerPrefs.GetString("EquipedUnit1"));
			Assert.Equal(2, PlayerPrefs.GetInt("EquipedUnitCount"));
			Assert.True(Shell.Find("Lobby/Invent/Slot1/Info").activeSelf);
		}
	}

	[Fact]
	public void SellingPaysAndRefusesAnEquippedOrTheLastUnit()
	{
		using (Play play = Start("Knight_1_1", "Knight_1_5"))
		{
			UnitListPopup popup = OpenList(play);
			// Knight_1_1 is equipped, so selling it is refused, even when SellUnit is called
			// directly.
			play.Do("click Lobby/UnitListPopup/List/UnitListNode1/Sell");
			popup.unitList.First(node => node.strHaveUnitSlot == "HaveUnit1").SellUnit();
			Assert.Equal(2, PlayerPrefs.GetInt("HaveUnitCount"));

			// Selling Knight_1_5 leaves one unit and brings gold to 500. Once Knight_1_1 is
			// unequipped, selling it is still refused because it is the last unit.
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Sell");
			Assert.Equal(1, PlayerPrefs.GetInt("HaveUnitCount"));
			Assert.Equal("Knight_1_1", PlayerPrefs.GetString("HaveUnit1"));
			Assert.Equal(500, PlayerPrefs.GetInt("Golds"));
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Equip");
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Sell");
			Assert.Equal(1, PlayerPrefs.GetInt("HaveUnitCount"));
		}
	}

	[Fact]
	public void AShutterSellsItsSlotForGoldOrDiamondsAndOpensItsLobbySlot()
	{
		using (Play play = Start())
		{
			OpenList(play);
			play.Do("click Lobby/UnitListPopup/Shutters/Shutter3");
			// Shutter 3 costs 10 diamonds, which a fresh save lacks. Shutter 1 is paid in gold:
			// the list is hidden while its offer shows, and buying takes 1000 of the 2000 gold,
			// sets IsIn_1, hides the shutter and brings the list back.
			Assert.Equal("10", Text("Lobby/BuyAndSpeech/Price"));
			play.Do("click Lobby/BuyAndSpeech/Buy");
			Assert.Equal("Not enough diamonds.", Text("Lobby/CommonText"));
			play.Do("click Lobby/BuyAndSpeech/Close");
			play.Do("click Lobby/UnitListPopup/Shutters/Shutter1");
			Assert.False(Shell.Find("Lobby/UnitListPopup").activeSelf);
			play.Do("click Lobby/BuyAndSpeech/Buy");
			Assert.Equal(1000, PlayerPrefs.GetInt("Golds"));
			Assert.Equal(1, PlayerPrefs.GetInt("IsIn_1"));
			Assert.False(Shell.Find("Lobby/UnitListPopup/Shutters/Shutter1").activeSelf);
			Assert.True(Shell.Find("Lobby/UnitListPopup").activeSelf);

			// Shutter 1 opens lobby slot 3: a third owned unit goes into it and the squad takes three.
			PlayerPrefs.SetInt("HaveUnitCount", 3);
			PlayerPrefs.SetString("HaveUnit3", "Knight_1_5");
			play.Do("click Lobby/UnitListPopup/Close");
			play.Do("click Lobby/Invent/Slot3");
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Equip");
			Assert.Equal("Knight_1_5", PlayerPrefs.GetString("EquipedUnit3"));
			play.Do("click Lobby/UnitListPopup/Close");
			play.Do("click Lobby/Buttons/ToBattle");
			// The pool's keys are sorted so the check does not depend on pool order.
			Assert.Equal(new[] { "Knight_1_1", "Knight_1_5", "Tanker_4_1" }, GameData.unitPool.Keys.OrderBy(strKey => strKey));
		}
	}

	[Fact]
	public void ToBattleNeedsAUnitAndFuelThenPoolsTheSquadOnce()
	{
		using (Play play = Start())
		{
			OpenList(play);
			play.Do("click Lobby/UnitListPopup/Tabs/Tanker");
			// Both starting units are unequipped, so going to battle is refused with the
			// must-equip text and a fuel cost of -0.
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Equip");
			play.Do("click Lobby/UnitListPopup/Tabs/Knight");
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Equip");
			play.Do("click Lobby/UnitListPopup/Close");
			play.Do("click Lobby/Buttons/ToBattle");
			Assert.Equal("-0", Text("Lobby/FuelConsume"));
			Assert.Equal(GameData.getTranslatedString(GameData.LocaleText.MustEquiped), Text("Lobby/CommonText"));

			play.Do("click Lobby/Buttons/Inventory");
			play.Do("click Lobby/Invent/Slot1");
			play.Do("click Lobby/UnitListPopup/List/UnitListNode/Equip");
			play.Do("click Lobby/UnitListPopup/Close");
			PlayerPrefs.SetInt("Fuel", 0);
			// With a unit equipped but no fuel, the refusal opens the cash shop and pools nothing.
			play.Do("click Lobby/Buttons/ToBattle");
			Assert.Equal("Not enough fuel.", Text("Lobby/CommonText"));
			Assert.True(Lobby().cashShopPopup.activeSelf);
			Assert.Empty(GameData.unitPool);

			PlayerPrefs.SetInt("Fuel", 1);
			// Clicked twice, yet only one unit is pooled. It is inactive, parented to GameData and
			// named after its unit, and the scene switches to WorldMap.
			play.Do("click Lobby/Buttons/ToBattle");
			play.Do("click Lobby/Buttons/ToBattle");
			play.Do("wait 0.1");
			Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
			GameObject unit = Assert.Single(GameData.unitPool).Value;
			Assert.Equal("Knight_1_1", unit.name);
			Assert.Equal(GameData.Instance.transform, unit.transform.parent);
			Assert.False(unit.activeSelf);
			Assert.Equal("knight", unit.GetComponent<Unit>().strUnitType);
		}
	}

	[Fact]
	public void GachaPaysRollsTheGradeAndLevelsUpADuplicate()
	{
		// UnityEngine.Random keeps a System.Random in its private static rng field. Replacing it
		// makes Random.value return fValue and Random.Range return its minimum.
		FieldInfo rng = typeof(UnityEngine.Random).GetField("rng", BindingFlags.Static | BindingFlags.NonPublic);
		FixedRandom random = new FixedRandom();
		using (Play play = Start())
		{
			rng.SetValue(null, random);
			// On a device that writes 0,5 for a half, the table's 0.5 is still read as a half.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			UnitDetailPopup popup = Lobby().unitPopup;
			// Closes the detail popup left by the last draw, fixes the roll, opens the box and
			// waits for the result.
			void Draw(string strBox, double fRoll)
			{
				play.Do("click Lobby/UnitDetailPopup/Close");
				random.fValue = fRoll;
				play.Do("click Lobby/Buttons/" + strBox);
				play.Do("wait 1.5");
			}
			PlayerPrefs.SetInt("Golds", 3000);
			// goldbox: a roll (+0.01) up to 0.03 is grade 5, above 0.5 grade 1 (the owned Knight_1_1); diabox: up to 0.25 grade 4.
			Draw("GoldGacha", 0.95);
			Assert.Equal(2000, PlayerPrefs.GetInt("Golds"));
			Assert.Equal(1, PlayerPrefs.GetInt("UnitLevel_Knight_1_1"));
			Assert.Equal(2, PlayerPrefs.GetInt("HaveUnitCount"));
			Assert.Equal("Lancer Mk.1(LV.2)", popup.UnitName.text);
			Assert.Equal("14", popup.valeuNodes[2].value.text);
			Assert.Equal("16", popup.valeuNodes[2].upValue.text);
			Assert.True(popup.valeuNodes[2].upArrow.gameObject.activeSelf);

			// 0.01 rolls grade 5, a new Knight_1_5 in the third owned slot; the popup then shows
			// no up arrow.
			Draw("GoldGacha", 0.01);
			Assert.Equal("Knight_1_5", PlayerPrefs.GetString("HaveUnit3"));
			Assert.Equal("220", popup.valeuNodes[0].value.text);
			Assert.False(popup.valeuNodes[2].upArrow.gameObject.activeSelf);

			PlayerPrefs.SetInt("Diamonds", 10);
			// 0.2 falls within the diamond box's grade 4. The draw costs all 10 diamonds and gives
			// Knight_1_4.
			Draw("DiaGacha", 0.2);
			Assert.Equal(0, PlayerPrefs.GetInt("Diamonds"));
			Assert.Equal("Knight_1_4", PlayerPrefs.GetString("HaveUnit4"));

			// Without diamonds the box refuses and opens the cash shop. 999 gold is short of the
			// 1000 that a gold box took above, so neither draw adds a unit.
			Draw("DiaGacha", 0.2);
			Assert.Equal("Not enough diamonds.", Text("Lobby/CommonText"));
			Assert.True(Lobby().cashShopPopup.activeSelf);
			PlayerPrefs.SetInt("Golds", 999);
			Draw("GoldGacha", 0.2);
			Assert.Equal("Not enough gold.", Text("Lobby/CommonText"));
			Assert.Equal(4, PlayerPrefs.GetInt("HaveUnitCount"));
			// Restores the culture so that code running later on this thread is not read under
			// de-DE.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}
	}

	[Fact]
	public void EachCouponRewardsOnceAndBadCodesFail()
	{
		using (Play play = Start())
		{
			string strFailed = GameData.getTranslatedString(GameData.LocaleText.WrongCouponNumber);
			string strRewarded = GameData.getTranslatedString(GameData.LocaleText.RewardTaked) + "-";
			// Accepted: FUEL-0000-10EA, GOLD00002THO, DIAM00002EAS and MI9Y0000FK02, the last
			// giving a unit instead of a message. The other four fail. The totals below add 10
			// fuel, 2000 gold and 5 diamonds to the starting 30, 2000 and 0.
			string[] strCodes = { "FUEL-0000-10EA", "FUEL000010EA", "ABC", "ZZZZ0000ZZZZ", "DIAMAK7C2EAS", "GOLD00002THO", "DIAM00002EAS", "MI9Y0000FK02" };
			foreach (string strCode in strCodes)
			{
				play.Do("click Lobby/Buttons/Coupon");
				play.Do("type Lobby/CouponPopup " + strCode);
				play.Do("click Lobby/CouponPopup/Ok");
				if (strCode.StartsWith("MI9Y"))
					Assert.Equal("Knight_1_2", PlayerPrefs.GetString("HaveUnit3"));
				else if (strCode == "FUEL-0000-10EA" || strCode.EndsWith("THO") || strCode.StartsWith("DIAM0"))
					Assert.StartsWith(strRewarded, Text("Lobby/CommonText"));
				else
					Assert.Equal(strFailed, Text("Lobby/CommonText"));
				play.Do("wait 1.5");
			}
			Assert.Equal(40, PlayerPrefs.GetInt("Fuel"));
			Assert.Equal(4000, PlayerPrefs.GetInt("Golds"));
			Assert.Equal(5, PlayerPrefs.GetInt("Diamonds"));
			// The used-coupon key joins the code's first four and last four characters.
			Assert.Equal(1, PlayerPrefs.GetInt("UsedCoupon_MI9YFK02"));
		}
	}

	static string PathOf(GameObject go)
	{
		// Builds the slash-separated path from the scene root, the form that shell clicks take.
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	[Fact]
	public void BackKeyTogglesTheExitPopupWhichClosesTheOtherPopups()
	{
		using (Play play = Start())
		{
			// On the world map the back key also leaves for the hangar, whose lobby is used from here.
			play.Do("key escape");
			play.Do("wait 0.1");
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
			MainScene lobby = Lobby();
			string strExit = PathOf(lobby.exitPopup);
			play.Do("click " + PathOf(lobby.buttons) + "/Coupon");
			// Escape with the coupon popup open shows the exit popup and closes the coupon popup;
			// a second escape closes the exit popup.
			play.Do("key escape");
			Assert.True(lobby.exitPopup.activeSelf);
			Assert.False(lobby.couponPopup.activeSelf);
			Assert.Equal("Quit the game?", Text(strExit + "/Text"));
			play.Do("key escape");
			Assert.False(lobby.exitPopup.activeSelf);

			play.Do("click " + PathOf(lobby.buttons) + "/Inventory");
			play.Do("click " + PathOf(lobby.invent) + "/Slot1");
			// With the unit list open, escape closes the list and shows the exit popup, which No
			// then closes.
			play.Do("key escape");
			Assert.False(lobby.unitListPopup.activeSelf);
			play.Do("click " + strExit + "/No");
			Assert.False(lobby.exitPopup.activeSelf);

			play.Do("key escape");
			play.Do("click " + strExit + "/Company");
			play.Do("click " + strExit + "/Game");
			play.Do("click " + strExit + "/Share");
			Assert.Contains("Application.OpenURL market://", play.Log.ToString());
			Assert.Contains("Share (", play.Log.ToString());
			play.Do("click " + strExit + "/Yes");
			Assert.True(EngineHost.QuitRequested);
		}
	}
}
