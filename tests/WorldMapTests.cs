/*
 * Drives the world map through the shell after a fresh boot: the currency labels, the option and
 * cash popups, entering worlds, the per-world clear, lock and circle marks, and the planet slide.
 * Active and Text find an object by path and read its active flag or its UILabel text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldMapTests
{
	static bool Active(string strPath)
	{
		return Shell.Find(strPath).activeSelf;
	}

	static string Text(string strPath)
	{
		return Shell.Find(strPath).GetComponent<UILabel>().text;
	}

	[Fact]
	public void AnOpenWorldPoolsTheSquadAndOpensItsStageMap()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1.5");
			Assert.Equal("2,000", Text("WorldMap/Gold"));
			Assert.Equal("30", Text("WorldMap/Fuel"));
			Assert.Equal("-1", Text("WorldMap/FuelConsume"));
			PlayerPrefs.SetInt("Diamonds", 1200);
			// The diamonds label refreshes from PlayerPrefs within a second.
			play.Do("wait 1");
			Assert.Equal("1,200", Text("WorldMap/Diamonds"));

			play.Do("click WorldMap/Option");
			Assert.True(Active("WorldMap/OptionScreenR"));
			play.Do("click WorldMap/OptionScreenR/Close");
			Assert.False(Active("WorldMap/OptionScreenR"));
			WorldMap worldMap = Shell.Find("WorldMap").GetComponent<WorldMap>();
			play.Do("click WorldMap/CashShop");
			Assert.True(worldMap.cashPopup.activeSelf);
			play.Do("click WorldMap/" + worldMap.cashPopup.name + "/Close");
			Assert.False(worldMap.cashPopup.activeSelf);

			// On a fresh save, clicking World 2 stays on the map and pools no units. World 1 loads
			// its stage map, stores CurrentWorld and pools the starting squad in slot order.
			play.Do("click WorldMap/Background/World2");
			play.Do("wait 0.1");
			Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
			Assert.Empty(GameData.unitPool);

			play.Do("click WorldMap/Background/World1");
			play.Do("wait 0.1");
			Assert.Equal("StageMap_Earth", SceneManager.GetActiveScene().name);
			Assert.Equal(1, PlayerPrefs.GetInt("CurrentWorld"));
			Assert.Equal(new[] { "Knight_1_1", "Tanker_4_1" }, GameData.unitPool.Keys);
		}
	}

	[Fact]
	public void MarksFollowTheLastClearedMapUpToTheThirdWorld()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1.5");
			// The last cleared map, and the cleared worlds shown (at most two: 2 and up are capped).
			foreach (int[] nCase in new[] { new[] { 1, 1 }, new[] { 5, 2 } })
			{
				PlayerPrefs.SetInt("LastClearMap", nCase[0]);
				// The scene is reloaded so the marks are drawn from the new LastClearMap.
				SceneManager.LoadScene("WorldMap");
				play.Do("wait 0.1");
				int nCleared = nCase[1];
				for (int i = 1; i <= WorldMapScene.WorldCount; i++)
				{
					string strWorld = "WorldMap/Background/World" + i;
					// Every world up to the cleared count shows Clear, the one after it shows
					// Circle, and those further on show Lock.
					Assert.Equal(i <= nCleared, Active(strWorld + "/Clear"));
					Assert.Equal(i > nCleared + 1, Active(strWorld + "/Lock"));
					Assert.Equal(i == nCleared + 1, Active(strWorld + "/Circle"));
				}
			}
		}
	}

	[Fact]
	public void ThePlanetsSlideAndBackGoesToTheHangar()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1.5");
			play.Do("click WorldMap/Right");
			play.Do("wait 0.6");
			// Right slides the background 1149 units left within 0.6 s and stores planet 1. Left
			// slides it back to 0 and stores planet 0.
			Assert.Equal(-1149f, Shell.Find("WorldMap/Background").transform.localPosition.x);
			Assert.Equal(1, PlayerPrefs.GetInt("Currentplanet"));
			play.Do("click WorldMap/Left");
			play.Do("wait 0.6");
			Assert.Equal(0f, Shell.Find("WorldMap/Background").transform.localPosition.x);
			Assert.Equal(0, PlayerPrefs.GetInt("Currentplanet"));

			play.Do("click WorldMap/Back");
			play.Do("wait 0.1");
			Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		}
	}
}
