/*
 * Handles clicks, slider moves and toggles from UI controls according to the inspector-chosen
 * ClickEvent. Most clicks play the click sound and ask UIManager to refresh the UISwitch display
 * for an event or game mode; the level-flow events instead spend fuel, release path units and load
 * the next, current or stage-map scene, recording stage and world in PlayerPrefs. The UIManager
 * reference is cached in Start, so clicks need Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class UIClickEvent : MonoBehaviour
{
	public UIEvent ClickEvent;

	[Header("UI Switching")]
	public UIDisplay UISwitch;

	private UIManager uiManager;

	void Start()
	{
		uiManager = UIManager.instance;
	}

	public void OnClickUIEvent()
	{
		OnClick();
	}

	public virtual void OnClick()
	{
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
		
		switch (ClickEvent)
		{
			case UIEvent.Ability:
				RefreshUI(UIEvent.Ability);
				break;
			case UIEvent.Tactic:
				
				// Refreshes to Tactic mode only when the key holds something other than -1;
				// otherwise it just stores -1.
				if (PlayerPrefs.GetInt(GameData.SAVE_KEY_ISPLAYERBUTTONPRESSED, -1) != -1)
				{
					RefreshUI(GameMode.Tactic);
				}
				else
				{
					PlayerPrefs.SetInt(GameData.SAVE_KEY_ISPLAYERBUTTONPRESSED, -1);
				}
				break;
			case UIEvent.UnitSelect:
				RefreshUI(GameMode.UnitSelect);
				break;
			case UIEvent.FastFoward:
				RefreshUI(UIEvent.FastFoward);
				break;
			case UIEvent.Option:
					RefreshUI(GameMode.Play);
				uiManager.ResumeUIInSystemPopupOpen();
				break;
			case UIEvent.SellUnit:
				RefreshUI(UIEvent.SellUnit);
				break;
			case UIEvent.UpgradeUnit:
				RefreshUI(UIEvent.UpgradeUnit);
				break;
			case UIEvent.BuyUnit:
				RefreshUI(UIEvent.BuyUnit);
				break;
			case UIEvent.LevelCompleted:
				RefreshUI(GameMode.Win);
				break;
			case UIEvent.LevelFailed:
				RefreshUI(GameMode.Lose);
				break;
			case UIEvent.LoadNextLevel:
				// Invoke counts scaled time, so resetting the scale here lets the delayed menu
				// return fire even after a pause.
				Time.timeScale = 1.0f;

				int nFuelConsume = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUELCONSUME, 0);
				int nFuelPrefs = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0);

				// With a cost of 5 and 3 fuel saved, the message shows and nothing is spent; with
				// 8 saved, 3 remains. The IsInvoking check keeps repeated clicks to one pending
				// return.
				if (nFuelConsume > nFuelPrefs)
				{
					GameManager.instance.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughFuel));
					if (!IsInvoking("GoMenuInvoke"))
						Invoke("GoMenuInvoke", 1f);
					break;
				}
				else
				{
					nFuelPrefs = nFuelPrefs - nFuelConsume;
					PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, nFuelPrefs);					
				}
				
				// Fuel is spent in any mode; only Win and Lose then load a scene.
				if (Global.currentMode == GameMode.Win)
				{
					if (GameManager.instance.NextLevelScene.Equals(GameManager.instance.MainMenuScene))
					{
						PathNavigation.instance.ReleaseAllUnits();
						Time.timeScale = 1.0f;
						SceneManager.LoadScene(GameManager.instance.MainMenuScene);
					}
					else if (GameManager.instance.NextLevelScene != string.Empty)
					{
						PathNavigation.instance.ReleaseAllUnits();

						// NextLevelScene must be numeric text here or int.Parse throws; for
						// example "111012" stores stage 12.
						int nCurrentStage = int.Parse(GameManager.instance.NextLevelScene) - 111000;

						PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTSTAGE, nCurrentStage);
						PlayerPrefs.SetString(GameData.SAVE_KEY_STAGEINDEX, GameManager.instance.NextLevelScene);
						SceneManager.LoadScene(GameManager.instance.NextLevelScene);
					}
					else
					{
						PathNavigation.instance.ReleaseAllUnits();

						SceneManager.LoadScene(GameManager.instance.NextLevelScene);
					}
				}
				else if (Global.currentMode == GameMode.Lose)
				{
					PathNavigation.instance.ReleaseAllUnits();

					// A loss reloads the active scene.
					SceneManager.LoadScene(SceneManager.GetActiveScene().name);
				}
				break;
			case UIEvent.ReturnToMenu:
				Time.timeScale = 1.0f;
				PathNavigation.instance.ReleaseAllUnits();

				// After a win the menu opens at the next stage's world; otherwise at the saved
				// current stage.
				if (Global.currentMode == GameMode.Win)
				{
					int nCurrentStage = int.Parse(GameManager.instance.NextLevelScene) - 111000;

					PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTSTAGE, nCurrentStage);

					Debug.Log("ReturnToMenu - nCurrentStage=" + nCurrentStage);
					GoMenu(nCurrentStage);
				}
				else
				{
					int nCurrentStage = PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE, 0);
					GoMenu(nCurrentStage);
				}
				break;
			default:
				Debug.LogWarning("Unrecognized UI Click Event");
				break;
		}
	}

	void GoMenuInvoke()
	{
		// Reads the stage when the delayed call fires, not when it was scheduled.
		int nCurrentStage = PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE, 0);

		GoMenu(nCurrentStage);
	}

	void GoMenu(int nCurrentStage)
	{
		Time.timeScale = 1.0f;

		// Each world spans ten stages: 1 to 10 is world 1, 23 gives world 3, 91 to 100 is world
		// 10. Stages outside 1 to 100 leave the saved world as it was.
		if (90 < nCurrentStage && nCurrentStage <= 100)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 10);
		else if (80 < nCurrentStage && nCurrentStage <= 90)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 9);
		else if (70 < nCurrentStage && nCurrentStage <= 80)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 8);
		else if (60 < nCurrentStage && nCurrentStage <= 70)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 7);
		else if (50 < nCurrentStage && nCurrentStage <= 60)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 6);
		else if (40 < nCurrentStage && nCurrentStage <= 50)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 5);
		else if (30 < nCurrentStage && nCurrentStage <= 40)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 4);
		else if (20 < nCurrentStage && nCurrentStage <= 30)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 3);
		else if (10 < nCurrentStage && nCurrentStage <= 20)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 2);
		else if (0 < nCurrentStage && nCurrentStage <= 10)
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, 1);


		// Stages above 50 (worlds 6 to 10) open the Mars map.
		if (nCurrentStage > 50)
		{
			SceneManager.LoadScene("StageMap_Mars");
		}
		else
		{
			SceneManager.LoadScene("StageMap_Earth");
		}
	}

	public void OnSlide(float value)
	{
		// The value argument is not used; the volume comes from the Slider on this object.
		switch (ClickEvent)
		{
			case UIEvent.BGM:
				Debug.Log("OnSlide BGM - " + gameObject.GetComponent<Slider>().value);
				AudioManager.instance.SetVolumeMusic(gameObject.GetComponent<Slider>().value);
				break;
			case UIEvent.Sound:
				Debug.Log("OnSlide Sound - " + gameObject.GetComponent<Slider>().value);
				AudioManager.instance.SetVolumeSound(gameObject.GetComponent<Slider>().value);
				break;
			default:
				Debug.LogWarning("Unrecognized UI Slide Event");
				break;
		}
	}

	public void OnToggleCheck()
	{
		Debug.Log("OnToggleCheck " + gameObject.GetComponent<Toggle>().isOn);
		// Saved as the bool's text, "True" or "False".
		PlayerPrefs.SetString(GameData.SAVE_KEY_VIBRATION, gameObject.GetComponent<Toggle>().isOn.ToString());
	}
	
	public void LoadLevel(string levelName)
	{
		SceneManager.LoadScene(levelName);
	}

	/// <summary>
	/// Both overloads pass this object's UISwitch to UIManager with either an event or a game mode.
	/// </summary>
	public void RefreshUI(UIEvent uiEvent)
	{
		uiManager.RefreshUI(UISwitch, uiEvent);
	}

	public void RefreshUI(GameMode gameMode)
	{
		uiManager.RefreshUI(UISwitch, gameMode);
	}
}
