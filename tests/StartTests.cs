/*
 * Checks the boot: after a second, WorldMap is active, the Logo is gone, and GameData carries the
 * persistent components, initialised, connected and with the stage table loaded. Also checks that
 * the locale is stored on first use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartLoadsWorldMapAndKeepsThePersistentObject()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1");
			Assert.Equal("WorldMap", SceneManager.GetActiveScene().name);
			GameObject data = GameObject.Find("GameData");
			Assert.NotNull(data.GetComponent<GameData>());
			Assert.NotNull(data.GetComponent<SavedGames>());
			Assert.NotNull(data.GetComponent<Connect>());
			Assert.NotNull(data.GetComponent<PlayserviceSupport>());
			Assert.NotNull(data.GetComponent<AutoXmlParser>());
			Assert.True(GameData.Instance.IsInitOK());
			Assert.True(Connect.Instance.bIsConnected);
			Assert.Null(GameObject.Find("Logo"));
			Assert.Equal("111001", AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", 0, "stageindex"));
		}
	}

	[Fact]
	public void LocaleIsStoredOnFirstUseAndAStoredLocaleWins()
	{
		using (Play play = new Play())
		{
			Assert.Equal(GameData.getDeviceLocale(), GameData.getLocale());
			Assert.Equal(GameData.getDeviceLocale(), PlayerPrefs.GetString(GameData.SAVE_KEY_LOCALTRANSLATION));
			// An empty locale leaves the stored KO in place, and an unknown locale gives empty
			// translations.
			GameData.setLocale("KO");
			GameData.setLocale("");
			Assert.Equal("KO", GameData.getLocale());
			GameData.setLocale("XX");
			Assert.Equal("", GameData.getTranslatedString(GameData.LocaleText.Save));
		}
	}
}
