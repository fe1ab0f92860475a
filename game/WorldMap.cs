/*
 * Controls the world map screen. On Start it plays the menu music, shows the fuel cost, and marks
 * each map button as cleared, unlocked or highlighted from the last cleared map. It also starts
 * refreshing the diamond, gold and fuel labels from PlayerPrefs once a second. The arrow buttons
 * slide the background between two positions and record the selected planet. The other handlers
 * toggle the option and shop panels or return to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldMap : MonoBehaviour {

	public GameObject ArrowLock;	// 왼쪽 화살표에 올라가는 자물쇠

	public UILabel Title;

	public WorldMap_Button[] stageButtons;

	public GameObject backGround;	// 배경

	public UILabel fuelComsumeText;

	//Top Bar Texts
	public UILabel diaText;
	public UILabel goldText;
	public UILabel fuelText;

	public GameObject OptionScreenR;

	public GameObject cashPopup;

	public AudioClip BackgroundMusic;

	void Start(){

		AudioManager.instance.Initialize(GameData.Instance.menuBGM);

		int nLastClearMap = PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARMAP, 0);
		// Capped at 2, so at most two buttons show as cleared and index 2 is the furthest button
		// that can be highlighted.
		if(nLastClearMap >= 2)
			nLastClearMap = 2;

		int nFuelConsume = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUELCONSUME, 0);
		// "{0:#,###}" prints nothing for zero, hence the explicit "0"; positive values get
		// thousands separators, e.g. 12345 shows as "-12,345".
		if(nFuelConsume <= 0)
			fuelComsumeText.text = "0";
		else
            fuelComsumeText.text = "-" + string.Format("{0:#,###}", nFuelConsume);

		// With nLastClearMap 1: button 0 is cleared and unlocked, button 1 unlocked and
		// highlighted, button 2 onward locked. circleEffect is only ever switched on here.
		for(int nIndex = 0; nIndex < stageButtons.Length; ++nIndex)
		{
			WorldMap_Button worldMap_button = stageButtons[nIndex];
			if(nIndex + 1 <= nLastClearMap)
				worldMap_button.clearObj.SetActive(true);
			else
				worldMap_button.clearObj.SetActive(false);

			if(nIndex + 1 <= nLastClearMap + 1)
				worldMap_button.lockObj.SetActive(false);
			else
				worldMap_button.lockObj.SetActive(true);

			if(nIndex == nLastClearMap)
				worldMap_button.circleEffect.SetActive(true);
		}

		// UpdateGoods polls from time 0 every second, so values changed elsewhere appear within a
		// second without any notification.
		InvokeRepeating("UpdateArrow", 0.0f, 1.0f);
		InvokeRepeating("UpdateGoods", 0.0f, 1.0f);
	}

	private void UpdateGoods()
	{
		int nDias = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0);
		if(nDias <= 0)
			diaText.text = "0";
		else
			diaText.text = string.Format("{0:#,###}",nDias);

		int nGolds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0);
		if(nGolds <= 0)
			goldText.text = "0";
		else
			goldText.text = string.Format("{0:#,###}",nGolds);

		int nFuels = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0);
		if(nFuels <= 0)
			fuelText.text = "0";
		else
			fuelText.text = string.Format("{0:#,###}",nFuels);
	}

	void Update()
	{
		// GetKeyDown fires once per press. Leaving is blocked while GameData is
		// waiting.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(!GameData.Instance.IsWait())
					GoMainMenu();
			}
		}
	}

	void UpdateArrow()
	{
	}

	public void OnRightButtonClick()
	{
		// Slides the background to x = -1149 over 0.5 seconds and records planet 1; the left
		// button slides it back to x = 0 and records planet 0.
		TweenPosition.Begin(backGround, 0.5f, new Vector3(-1149, 0, 0)); 	

		PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTPLANET, 1);
	}

	public void OnLeftButtonClick()
	{
		TweenPosition.Begin(backGround, 0.5f, new Vector3(0, 0, 0)); 
		PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTPLANET, 0);
	}

	public void GoMainMenu()
	{
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
		SceneManager.LoadScene("MainMenu");
	}

	public void showOptionScreenR()
	{
		OptionScreenR.SetActive(true);
	}

	public void closeOptionScreenR()
	{
		OptionScreenR.SetActive(false);
	}

	public void showCashShop()
	{
		cashPopup.SetActive(true);
	}

	public void closeCashShop()
	{
		cashPopup.SetActive(false);
	}
}
