/*
 * Starts the stage named by strStage only when fuel covers the cost, the stage data marks it open,
 * and it is at most one past the last cleared stage. It then deducts fuel, stores the stage info
 * and loads the scene of that name. A failed fuel or open check shows a translated message; a
 * stage too far ahead does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldMapPlayButton : MonoBehaviour 
{
	public string strStage;
	public StageMap stageMap;

	public void OnPlay()
	{
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
		int nFuel = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0);
		int nFuelConsume = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUELCONSUME, 0);
		if(nFuel < nFuelConsume)
		{
			stageMap.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughFuel));
			return;
		}

		// The stage number is the name minus 111000, e.g. "111003" gives 3, which reads stagesetup
		// index 2; int.Parse throws on a non-numeric name.
		int nIndex = int.Parse(strStage) - 111000;
		string strOpen = AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", nIndex - 1, "stageopen");
		if(strOpen.Length <= 0)
		{
			stageMap.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.CommingSoonStage));
			return;
		}
		if(strOpen.Equals("-1"))
		{
			stageMap.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.CommingSoonStage));
			return;
		}

		int nLastCleared = PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, 0);
		if(nIndex <= nLastCleared + 1)
		{
			nFuel -= nFuelConsume;
			PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, nFuel);

			PlayerPrefs.SetString(GameData.SAVE_KEY_STAGEINDEX, strStage);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTSTAGE, nIndex);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_ISPLAYERBUTTONPRESSED, 1);
			// -1 means no battle has started; GameData.Awake resets it to -1, so the first-battle
			// loading shows once per launch.
			if(PlayerPrefs.GetInt(GameData.SAVE_KEY_ISFIRSTBATTLE, -1) == -1)
			{
				stageMap.showFirstBattleLoading();
				PlayerPrefs.SetInt(GameData.SAVE_KEY_ISFIRSTBATTLE, 1);
			}
			SceneManager.LoadScene(strStage);
		}
	}
}
