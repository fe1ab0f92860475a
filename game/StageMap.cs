/*
 * Stage selection screen for the stored world. Start plays the menu music and fills the diamond,
 * gold, fuel and fuel-consume labels from PlayerPrefs. It then takes the stage buttons from that
 * world's map and marks each one cleared, next or locked against the last cleared stage. It also
 * highlights the current stage and shows only that world's map, possibly with the review popup.
 * UpdateGoods then refreshes the diamond, gold and fuel labels every second. The remaining public
 * methods open panels, show labels or return to the world map.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

public class StageMap : MonoBehaviour {
	private GameObject 							unitIconParent;
	public UILabel 								lblDia, lblGold, lblFuel, fuelConsumeText, commonText;
	public StageMapUnitIcon[] 					unitIcons;
	public StageSelectButton[] 					stageButtons;
	public int 									stageIndex = 0;
	public UILabel 								titleLabel;
	public GameObject[] 						mapStages;
	public GameObject 							OptionScreenR;
	public GameObject 							cashShop;
	public GameObject 							reviewPopup;
	public UILabel 								lblFirstBattleLoading;

	// Use this for initialization
	void Start () {
		{
			AudioManager.instance.Initialize (GameData.Instance.menuBGM);
			{
				// Values of 0 or less are set to "0" directly because the "#,###" format turns 0
				// into an empty string; 1234567 becomes 1,234,567 with the current culture's group
				// separator.
				int diamonds = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0);
				if(diamonds <= 0)
				{
					lblDia.text = "0";
				}
				else
				{
					lblDia.text = string.Format("{0:#,###}", diamonds);
				}
				
				int golds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0);
				if(golds <= 0)
				{
					lblGold.text = "0";
				}
				else
				{
					lblGold.text = string.Format("{0:#,###}", golds);
				}

				int fuels = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0);
				if(fuels <= 0)
				{
					lblFuel.text = "0";
				}
				else
				{
					lblFuel.text = string.Format("{0:#,###}", fuels);
				}

				int fuelconsume = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUELCONSUME, 0);
				if(fuelconsume <= 0)
				{
					fuelConsumeText.text = "-0";
				}
				else
				{
					// The consumption is shown as a negative, so 250 becomes -250.
					fuelConsumeText.text = "-" + string.Format("{0:#,###}", fuelconsume);
				}

				int clearstage = PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, 0) ;
				int world = PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTWORLD, -1);
				// With no stored world there is no map to read the stage buttons from.
				if(world != -1)
				{
					// Worlds are stored 1-based: world 2 uses mapStages[1].
					GameObject mapStage = mapStages[world - 1];
					StageSelectButton[] buttons = mapStage.transform.GetChild(0).GetComponentsInChildren<StageSelectButton>();
				
					// Buttons are copied in hierarchy order from the map's first child, so that
					// child needs at least as many StageSelectButtons as stageButtons has slots.
					for( int i = 0; i < stageButtons.Length; i++ ){
						stageButtons[i] = buttons[i];
					}

					//unlock button
					for( int i = 0; i < stageButtons.Length; i++ ) {
						GameObject iconStage = stageButtons[i].gameObject;
						// stageIndex is 0-based and clearstage counts cleared stages. With
						// clearstage 3, indices 0 to 2 are lit and marked cleared, and index 3 is
						// lit as the next stage with the circle effect. Indices 4 and up stay dark
						// and locked.
						if (stageButtons[i].stageIndex + 1 <= clearstage+1) {	
							//밝은 flag
							iconStage.GetComponent<StageSelectButton>().Light.SetActive(true);

							if( stageButtons[i].stageIndex+1 <= clearstage) {	//클리어된 스테이지 이전
								iconStage.GetComponent<StageSelectButton>().clearText.gameObject.SetActive(true);
								iconStage.GetComponent<StageSelectButton>().ClearMark.SetActive(true);
								iconStage.GetComponent<StageSelectButton>().LockMark.SetActive(false);
								if(iconStage.GetComponent<StageSelectButton>().courseLight != null)
								{
									iconStage.GetComponent<StageSelectButton>().courseLight.SetActive(true);
								}
							}
							else{	//클리어되지 않은 다음 스테이지
								iconStage.GetComponent<StageSelectButton>().clearText.gameObject.SetActive(false);
								iconStage.GetComponent<StageSelectButton>().ClearMark.SetActive(false);
								iconStage.GetComponent<StageSelectButton>().LockMark.SetActive(false);
								if(iconStage.GetComponent<StageSelectButton>().courseLight != null)
								{
									iconStage.GetComponent<StageSelectButton>().courseLight.SetActive(true);
								}
							}

							// The next stage has already passed through the not-cleared branch
							// above; this block adds its circle effect.
							if( stageButtons[i].stageIndex+1 == clearstage+1) {	//다음 클리어해야할 스테이지
								iconStage.GetComponent<StageSelectButton>().clearText.gameObject.SetActive(false);
								iconStage.GetComponent<StageSelectButton>().circleEffect.SetActive(true);
								iconStage.GetComponent<StageSelectButton>().ClearMark.SetActive(false);
								iconStage.GetComponent<StageSelectButton>().LockMark.SetActive(false);
								if(iconStage.GetComponent<StageSelectButton>().courseLight != null)
								{
									iconStage.GetComponent<StageSelectButton>().courseLight.SetActive(true);
								}
							}
						}
						else{	//다음 클리어 스테이지보다 높은 스테이지
							//어두운 flag
							iconStage.GetComponent<StageSelectButton>().Light.SetActive(false);
							if(iconStage.GetComponent<StageSelectButton>().courseLight != null)
							{
								iconStage.GetComponent<StageSelectButton>().courseLight.SetActive(false);
							}
							iconStage.GetComponent<StageSelectButton>().LockMark.SetActive(true);
						}
					}

					// SetButtonHighLight reads stageButtons[0], so it is skipped for an empty
					// array.
					if(stageButtons.Length > 0)
						SetButtonHighLight();
				}

				// Starts at once and repeats every second, picking up diamond, gold and fuel
				// changes made elsewhere; the fuel-consume label is not refreshed.
				InvokeRepeating("UpdateGoods", 0f, 1f);

				for(int i=0; i<mapStages.Length; i++)
				{
					mapStages[i].SetActive(false);
				}

				// With no stored world every map stays hidden, and the review popup is never
				// considered.
				if(world == -1) return;

				mapStages[world - 1].SetActive(true);

				//리뷰팝업
				if(reviewPopup != null)
				{
					// -1 means the popup was never answered. ReviewPopup stores 1 on either
					// button, so once three stages are cleared the popup keeps appearing on this
					// screen until it is answered.
					int nReviewConfirmed = PlayerPrefs.GetInt(GameData.SAVE_KEY_REVIEWCONFIRMED, -1);
					if(clearstage >= 3 && nReviewConfirmed == -1)//스테이지3이상 클리어시에
					{
						reviewPopup.SetActive(true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The stored current stage is 1-based: a value of 4 highlights the button whose stageIndex is
	/// 3. With no stored stage, or no matching button, the first button is highlighted.
	/// </summary>
	private void SetButtonHighLight()
	{
		int currentstage = PlayerPrefs.GetInt(GameData.SAVE_KEY_CURRENTSTAGE, -1);
		if(currentstage == -1)
		{
			if(stageButtons[0] != null)
			{
				stageButtons[0].OnHighlight();
			}
		}
		else
		{
			int nButton = 0;
			for( int i = 0; i < stageButtons.Length; i++ ){
				if(stageButtons[i] != null && stageButtons[i].stageIndex == currentstage - 1)
				{
					nButton = i;
					break;
				}
			}
			if(stageButtons[nButton] != null)
			{
				stageButtons[nButton].OnHighlight();
			}
		}
	}
	
	/// <summary>
	/// The Android back key leaves for the world map only while GameData's wait flag is down, so it
	/// is ignored during the cloud operations that SavedGames runs with the flag up.
	/// </summary>
	void Update(){
		if( Application.platform == RuntimePlatform.Android ){
			// GetKeyDown is true only in the frame the key is pressed, so a held key leaves once.
			if( Input.GetKeyDown(KeyCode.Escape) && !GameData.Instance.IsWait()) {
				GoWorldMap();
			}
		}
	}
	
	public void UpdateGoods()
	{
		int diamonds = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0);
		if(diamonds <= 0)
		{
			lblDia.text = "0";
		}
		else
		{
			lblDia.text = string.Format("{0:#,###}", diamonds);
		}
		
		int golds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0);
		if(golds <= 0)
		{
			lblGold.text = "0";
		}
		else
		{
			lblGold.text = string.Format("{0:#,###}", golds);
		}
		
		int fuels = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0);
		if(fuels <= 0)
		{
			lblFuel.text = "0";
		}
		else
		{
			lblFuel.text = string.Format("{0:#,###}", fuels);
		}
	}
	
	public void GoWorldMap()
	{
		AudioManager.instance.Play2DSoundFX (GameData.Instance.clickSoundClip);
		SceneManager.LoadScene ("WorldMap");
	}
	
	public void ShowCommonText(string strText)
	{
		commonText.gameObject.SetActive(true);
		commonText.text = strText;
	}

	public void showOptionScreenR()
	{
		OptionScreenR.SetActive (true);
	}
	
	public void closeOptionScreenR()
	{
		OptionScreenR.SetActive (false);
	}

	public void openCashShop()
	{
		cashShop.SetActive (true);
	}

	/// <summary>
	/// Shows the localized first-loading text at a fixed font size of 16.
	/// </summary>
	public void showFirstBattleLoading()
	{
		lblFirstBattleLoading.gameObject.SetActive (true);
        lblFirstBattleLoading.text = GameData.getTranslatedString(GameData.LocaleText.FirstLoading);
        lblFirstBattleLoading.fontSize = 16;
    }
}
