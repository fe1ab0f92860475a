using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The hangar gacha (HangerAni) in scene "MainMenu", reached by the world map's back button.</summary>
public class HangarTests
{
	/// <summary>A save with one unit (so no first-launch cloud check runs), then the world map's back button.</summary>
	static Play Hangar(int nGolds, int nDias, string strUnit, int nLevel)
	{
		Play play = new Play(false);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, nGolds);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, nDias);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, 30);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 1);
		PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + 1, strUnit);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + strUnit, nLevel);
		Shell.Boot();
		play.Do("wait 1");
		play.Do("click WorldMap/Back");
		play.Do("wait 1");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		return play;
	}

	/// <summary>Runs frames until the silent save's connection check (a real request) has answered.</summary>
	static void SaveSettled(Play play)
	{
		SavedGames saved = GameData.Instance.GetComponent<SavedGames>();
		for (int i = 0; i < 500 && saved.GetIsInProcessed() != SavedGames.ProcessState.Process_None; i++)
		{
			System.Threading.Thread.Sleep(50);
			play.Do("wait 0.02");
		}
		Assert.Equal(SavedGames.ProcessState.Process_None, saved.GetIsInProcessed());
	}

	static string Text(string strPath)
	{
		return Shell.Find(strPath).GetComponent<Text>().text;
	}

	static bool Clickable(string strPath)
	{
		GameObject button = Shell.Find(strPath);
		return button.activeInHierarchy && button.GetComponent<BoxCollider>().enabled;
	}

	[Fact]
	public void FreeDrawRunsTheTimelineToTheResultAndTheCloseReturnsToTheHangar()
	{
		using (Play play = Hangar(100, 0, "Knight_1_1", 0))
		{
			HangerAni hangar = Object.FindObjectOfType<HangerAni>();
			play.Do("click UIRoot/GachaBox/FreeButton");
			Assert.Equal(100, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.False(hangar.GachaBox.activeSelf);
			Assert.False(hangar.mainScene.buttons.activeSelf);
			Assert.True(hangar.anis[0].IsPlaying("play"));
			play.Do("wait 2.5");
			Assert.True(hangar.anis[1].IsPlaying("play"));
			Assert.True(hangar.AuraEffect.activeSelf);
			play.Do("wait 4");
			Assert.True(hangar.Mechanic.activeSelf);
			Assert.False(hangar.unitDetailPopup.activeSelf);
			play.Do("wait 5.5");

			// The result shows the drawn unit (the slot's child) with its table values; a new unit is saved at level 0.
			string strUnit = hangar.Slot.transform.GetChild(0).name;
			string strType = strUnit.Split('_')[0].ToLower();
			Assert.Equal(strType, hangar.Slot.transform.GetChild(0).GetComponent<Unit>().strUnitType);
			int nLevel = PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + strUnit);
			Assert.True(hangar.unitDetailPopup.activeSelf);
			Assert.Equal(AutoXmlParser.Instance.getAttributeFind(strType, "index", strUnit, "iname") + "(LV." + (nLevel + 1) + ")", Text("UnitDetailPopup/UnitName"));
			Assert.Equal(AutoXmlParser.Instance.getAttributeFind(strType, "index", strUnit, "defense"), Text("UnitDetailPopup/DEF/Value"));
			Assert.Equal(strUnit, PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT)));
			Assert.Same(hangar.unitDetailPopup.transform, hangar.Mechanic.transform.parent);
			Assert.Contains("SavedGames.cs 83 CreateNewSnapshot", play.Log.ToString());
			Assert.False(Clickable("UIRoot/GachaBox/GoldButton"));

			play.Do("click UIRoot/CloseButton");
			play.Do("wait 1");
			Assert.False(hangar.unitDetailPopup.activeSelf);
			Assert.Equal("Mecanic", hangar.Mechanic.transform.parent.name);
			Assert.False(hangar.Mechanic.activeSelf);
			Assert.True(hangar.mainScene.buttons.activeSelf);
			Assert.True(Clickable("UIRoot/GachaBox/GoldButton"));
			Assert.True(Clickable("Hangar/GachaOutButton"));

			// Back: the door closes, the camera turns out and the draw buttons stay.
			play.Do("click Hangar/GachaOutButton");
			play.Do("wait 4");
			Assert.False(hangar.GachaOutButton.activeSelf);
			Assert.True(hangar.GachaBox.activeSelf);
			Assert.False(hangar.anis[0].IsPlaying("play"));
		}
	}

	[Fact]
	public void ACouponRunsTheHangarDrawOnceAndItsDuplicateLevelsUpWithItsPreview()
	{
		using (Play play = Hangar(100, 0, "Knight_1_1", 0))
		{
			Play.Online = true;
			HangerAni hangar = Object.FindObjectOfType<HangerAni>();
			void Coupon()
			{
				play.Do("click UIRoot/Lobby/Buttons/Coupon");
				play.Do("type UIRoot/Lobby/CouponPopup HERM-0000-TF01");
				play.Do("click UIRoot/Lobby/CouponPopup/Ok");
			}
			// The coupon's unit, already owned at level 0, runs the hangar's draw for free (not the lobby's popup): one
			// more level, no new entry, the preview from the old to the new level's hp (table 280, +10 a level), the
			// "same machine" text, and a silent save once the popup is open.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 2);
			PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + 2, "Tanker_3_4");
			PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + "Tanker_3_4", 0);
			Coupon();
			Assert.True(hangar.anis[0].IsPlaying("play"));
			play.Do("wait 12");
			Assert.False(hangar.mainScene.unitPopup.gameObject.activeSelf);
			Assert.Equal(100, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Equal(2, PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT));
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + "Tanker_3_4"));
			Assert.Equal("Bulwark Mk.4(LV.2)", Text("UnitDetailPopup/UnitName"));
			Assert.Equal("280", Text("UnitDetailPopup/HP/Value"));
			Assert.Equal("290", Text("UnitDetailPopup/HP/UpValue"));
			Assert.True(Shell.Find("UnitDetailPopup/SameMachine").activeSelf);
			Assert.Equal(GameData.getTranslatedString(GameData.LocaleText.SameMachine), Text("UnitDetailPopup/SameMachine/Text"));
			SaveSettled(play);
			Assert.Empty(AndroidDialog.Pending);
			play.Do("click UIRoot/CloseButton");
			play.Do("wait 1");
			Assert.True(Clickable("Hangar/GachaOutButton"));

			// The same coupon again is refused.
			Coupon();
			Assert.Equal(GameData.getTranslatedString(GameData.LocaleText.WrongCouponNumber), hangar.mainScene.commonText.text);
			Assert.True(hangar.GachaBox.activeSelf);
			Assert.Equal(1, PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + "Tanker_3_4"));
		}
	}

	[Fact]
	public void DrawsPayTheGachaTablePricesAndAShortageShowsItsMessage()
	{
		using (Play play = Hangar(999, 9, "Knight_1_1", 0))
		{
			HangerAni hangar = Object.FindObjectOfType<HangerAni>();
			play.Do("click UIRoot/GachaBox/GoldButton");
			Assert.Equal("Not enough gold.", hangar.mainScene.commonText.text);
			Assert.True(hangar.mainScene.cashShopPopup.activeSelf);
			play.Do("click UIRoot/GachaBox/DiaButton");
			Assert.Equal("Not enough diamonds.", hangar.mainScene.commonText.text);
			Assert.Equal(999, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Equal(9, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS));
			Assert.Equal(0, hangar.Slot.transform.childCount);
			Assert.True(hangar.GachaBox.activeSelf);
			// A box priced in both: too few diamonds keeps the gold.
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 1000);
			hangar.StartGachaAni(1000, 10, string.Empty);
			Assert.Equal(1000, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Equal("Not enough diamonds.", hangar.mainScene.commonText.text);

			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 1000);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, 10);
			play.Do("click UIRoot/GachaBox/GoldButton");
			Assert.Equal(0, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS));
			Assert.Equal(10, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS));
			play.Do("wait 12");
			play.Do("click UIRoot/CloseButton");
			play.Do("wait 1");
			play.Do("click UIRoot/GachaBox/DiaButton");
			Assert.Equal(0, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS));
			Assert.False(hangar.GachaBox.activeSelf);
		}
	}
}
