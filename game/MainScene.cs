/*
 * Drives the main menu: it seeds a first-run save, shows the currency counters and the five
 * equipped-unit slots, and runs the gacha draw and its result popup. All persistent state lives in
 * PlayerPrefs under GameData keys, and every method rereads it rather than caching it. Owned units
 * are stored 1-based as HAVEUNIT1..HAVEUNITn with HAVEUNITCOUNT, and equipped units as
 * EQUIPEDUNIT1..5. A gacha pull first goes through StartGachaAniGold or StartGachaAniDia, which
 * charge the cost and set the box type. CreateGachaItem then draws through RandGachaUnit, saves
 * the unit or its level-up, and fills the detail popup.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Globalization;
#endregion

public class MainScene : MonoBehaviour
{
    public UILabel fuelText;                            //연료수량 표시 텍스트
    public UILabel goldText;                            //재화[금]수량 표시 텍스트
    public UILabel diaText;                             //재화[다이아]수량 표시 텍스트

    public GameObject unitListPopup;                    //캐릭터 리스트 팝업
    public UILabel	fuelConsumeText;
    public UILabel	commonText;
	/// <summary>
	/// Whatever the inspector assigns here is replaced in Start by the slot components found under
	/// this object, in hierarchy order. UpdateUI indexes entries 0 to 4, so at least five slots are
	/// expected.
	/// </summary>
	public MainScene_UnitSlot[] unitSlots;
    public MainMenu_UnitIcon[] unitIcons;				//유닛 칸 정보 
    public GameSettings gameSettings;
    public GameObject buttonGachaIn;                    //캐릭터 인 가챠 버튼
    public GameObject buttonGachaOut;                   //캐릭터 아웃 가챠 버튼
	/// <summary>
	/// Set by UpdateUI and written to SAVE_KEY_FUELCONSUME there; ToBattle compares it against the
	/// saved fuel, so it is only current after UpdateUI has run.
	/// </summary>
	private int			m_nTotalFuelConsume;

    public UILabel DebugLog;
    public GameObject buttons;
    public GameObject buyAndSpeech;
    public GameObject OptionScreenR;
    public AudioClip BackgroundMusic;
    public UICamera cameraUI;                           //선택된 유닛을 표시하는 카메라
    public GameObject couponPopup;
    public GameObject cashShopPopup;
    public UILabel goldGachaText;                       //골드 뽑기 타이틀 텍스트
    public UILabel cashGachaText;                       //다이아 뽑기 타이틀 텍스트.
    public UILabel goldGachaPriceText;
    public UILabel cashGachaPriceText;
    public GameObject exitPopup;

    public GameObject invent;
    public GameObject gachaAni;
    public UnitDetailPopup unitPopup;
    public GameObject darkFilter;

    private bool                                        bIsInited = false;
    /// <summary>
    /// Gacha row key ("goldbox" or "diabox") set by the StartGachaAni methods and read by
    /// RandGachaUnit to look up the grade probabilities, so a pull must be started through one of
    /// them first.
    /// </summary>
    private string                                      strSelectedGachaType;

    void Start()
    {
        try
        {
            int nHaveUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 0);
            Debug.Log(string.Format("nHaveUnitCount = " + nHaveUnitCount));

            // A count of zero or less is treated as a fresh save. It is seeded with 0 diamonds,
            // 2000 gold and 30 fuel, plus two owned units that are also equipped in slots 1 and 2.
            if (nHaveUnitCount <= 0)
            {
                PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, 0);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, 2000);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, 30);

                PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 2);
                // Takes the "index" attribute of row 4 of the knight sheet (row 7 of the tanker
                // sheet below) as the starter unit's id; level 0 is shown as LV.1.
                string strRobot1 = AutoXmlParser.Instance.getXmlAttributeIndexItem("knight", 4, "index");
                PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + 1, strRobot1);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + strRobot1, 0);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_ISIN_CHARACTER_ + 1, 1);

                string strRobot2 = AutoXmlParser.Instance.getXmlAttributeIndexItem("tanker", 7, "index");
                PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + 2, strRobot2);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + strRobot2, 0);
                PlayerPrefs.SetInt(GameData.SAVE_KEY_ISIN_CHARACTER_ + 2, 1);

                PlayerPrefs.SetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, 2);
                PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + 1, PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + 1));
                PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + 2, PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + 2));
                GameData.Instance.GetComponent<SavedGames>().ChechSavedGames();
            }
        }
        catch (FormatException)
        {
            // Resetting the count to zero makes the next launch reseed the save from scratch
            // before the application quits.
            PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 0);
            Application.Quit();
            return;
        }

        invent.SetActive(true);

        // Must run before UpdateUI, which reads these slots.
        unitSlots = transform.GetComponentsInChildren<MainScene_UnitSlot>();
        UpdateUI();

        // Polls PlayerPrefs every second from now on, so currency spent or earned by other screens
        // shows up without an explicit refresh.
        InvokeRepeating("UpdateGoods", 0f, 1.0f);

        Global.currentMode = GameMode.Gacha;

        AudioManager.instance.Initialize(GameData.Instance.menuBGM);

        goldGachaText.text = GameData.getTranslatedString(GameData.LocaleText.GoldGacha);
        cashGachaText.text = GameData.getTranslatedString(GameData.LocaleText.CashGacha);

        // Prices shown on the gacha buttons come from the "gacha" sheet row whose idataindex is
        // goldbox or diabox.
        goldGachaPriceText.text = "x" + AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "goldbox", "goldconsume"); ;
        cashGachaPriceText.text = "x" + AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "diabox", "diaconsume"); ;

        invent.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Only on Android, and only when GameData is not waiting, the back key toggles the exit
        // popup and also closes the unit list and option screen if they are open.
        if (Application.platform == RuntimePlatform.Android 
            && Input.GetKeyDown(KeyCode.Escape) 
            && !GameData.Instance.IsWait())
        {
            if (!exitPopup.activeInHierarchy)
            {
                exitPopup.SetActive(true);
            }
            else
            {
                exitPopup.SetActive(false);
            }

            if (unitListPopup.activeInHierarchy)
            {
                CloseUnitListPopup();
            }
            if (OptionScreenR.activeInHierarchy)
            {
                closeOptionScreenR();
            }
        }
    }

    /// <summary>
    /// Formats each currency with "{0:#,###}", e.g. 12345 becomes "12,345". That pattern renders
    /// zero as an empty string, so any value of zero or less is written as "0" instead.
    /// </summary>
    void UpdateGoods()
    {
        int nHaveDiamonds = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0);
        if (nHaveDiamonds <= 0)
        {
            diaText.text = "0";
        }
        else
        {
            diaText.text = string.Format("{0:#,###}", nHaveDiamonds);
        }

        int nHaveGolds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0);
        if (nHaveGolds <= 0)
        {
            goldText.text = "0";
        }
        else
        {
            goldText.text = string.Format("{0:#,###}", nHaveGolds);
        }

        int nHaveFuels = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0);
        if (nHaveFuels <= 0)
        {
            fuelText.text = "0";
        }
        else
        {
            fuelText.text = string.Format("{0:#,###}", nHaveFuels);
        }
    }

    /// <summary>
    /// Rebuilds the slot panel and the currency labels from PlayerPrefs. It also recounts the
    /// equipped units and stores that count and the fuel figure back into PlayerPrefs, which
    /// ToBattle then reads.
    /// </summary>
    public void UpdateUI()
    {
        // Every slot is hidden first, so a slot whose EQUIPEDUNIT key is empty stays hidden.
        for (int i = 0; i < unitSlots.Length; i++)
        {
            unitSlots[i].infoObj.SetActive(false);
        }
        
        //재화 정보
        int nHaveDiamonds = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0);
        if (nHaveDiamonds <= 0)
        {
            diaText.text = "0";
        }
        else
        {
            diaText.text = string.Format("{0:#,###}", nHaveDiamonds);
        }

        int nHaveGolds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0);
        if (nHaveGolds <= 0)
        {
            goldText.text = "0";
        }
        else
        {
            goldText.text = string.Format("{0:#,###}", nHaveGolds);
        }

        int nHaveFuels = PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0);
        if (nHaveFuels <= 0)
        {
            fuelText.text = "0";
        }
        else
        {
            fuelText.text = string.Format("{0:#,###}", nHaveFuels);
        }

        m_nTotalFuelConsume = 0;
        int nEquipedUnitCount = 0;
        //슬롯에 배치한 유닛 정보
        for (int i = 0; i < 5; i++)
        {
            // Equipped keys are 1-based: slot index 0 reads SAVE_KEY_EQUIPEDUNIT + 1.
            string strRobot = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), string.Empty);
            if (strRobot.Length <= 0)
                continue;

            unitSlots[i].infoObj.SetActive(false);

            if (strRobot.Length <= 0) continue;
            unitSlots[i].infoObj.SetActive(true);

            unitSlots[i].slotNum = i;

            // The part before the first underscore, lowercased, names the XML sheet for the unit:
            // an id of the form "Knight_x" is looked up in the "knight" sheet.
            string strUnitType = strRobot.Split('_')[0].ToLower();
            unitSlots[i].strUnitType = strUnitType;
            unitSlots[i].robot_icon.spriteName = AutoXmlParser.Instance.getAttributeFind(strUnitType, "index", strRobot, "icon");
            unitSlots[i].robot_icon.MakePixelPerfect();

            // Levels are stored 0-based, so a stored 2 displays as "LV.3".
            unitSlots[i].levelText.text = "LV." + ((PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + strRobot, 0) + 1));
            unitSlots[i].nClass = int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index", strRobot, "grade"));

            // Shows one star per grade: grade 3 turns on stars 0 to 2 and hides stars 3 and 4. The
            // stars array needs at least five entries.
            for (int j = 0; j < 5; j++)
            {
                if (unitSlots[i].nClass >= j + 1)
                {
                    unitSlots[i].stars[j].gameObject.SetActive(true);
                }
                else unitSlots[i].stars[j].gameObject.SetActive(false);
            }

			nHaveFuels = int.Parse(AutoXmlParser.Instance.getAttributeFind(strUnitType, "index", strRobot, "fuelconsume"));
			m_nTotalFuelConsume = 1;
            nEquipedUnitCount++;
        }

        // The stored equipped count is replaced by the number of non-empty slots just found, so
        // ToBattle sees the recount.
        PlayerPrefs.SetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, nEquipedUnitCount);
        if (m_nTotalFuelConsume <= 0)
        {
            fuelConsumeText.text = "-0";
        }
        else
        {
            fuelConsumeText.text = "-" + string.Format("{0:#,###}", m_nTotalFuelConsume);
        }

        PlayerPrefs.SetInt(GameData.SAVE_KEY_FUELCONSUME, m_nTotalFuelConsume);
    }

    /// <summary>
    /// Checks the fuel figure from the last UpdateUI against the saved fuel, and opens the cash
    /// shop when it is short. Otherwise it requires at least one equipped unit, instantiates each
    /// equipped unit not yet in GameData.unitPool, and loads the WorldMap scene.
    /// </summary>
    public void ToBattle()
    {
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);

        if (m_nTotalFuelConsume > PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL, 0))
        {
            ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughFuel));
            OpenCashShop();
        }
        else
        {
            int nHaveRobot = PlayerPrefs.GetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, 0);
            if (nHaveRobot <= 0)
                ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.MustEquiped));
            else
            {
                //battle
                if (nHaveRobot > 0)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        string strRobot = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), string.Empty);
                        if (strRobot.Length <= 0)
                            continue;

                        // Units already pooled are reused, so returning to battle does not
                        // instantiate duplicates; Dictionary.Add would throw on a repeated key.
                        if (!GameData.unitPool.ContainsKey(strRobot))
                        {
                            // The prefab path is "Unit/" plus the saved unit id, so the Resources
                            // folder must contain a prefab named exactly like the id.
                            GameObject myUnitPrefab = Resources.Load("Unit/" + strRobot) as GameObject;
                            Unit myUnit = Instantiate(myUnitPrefab.GetComponent<Unit>());

                            myUnit.name = strRobot;
                            myUnit.transform.parent = GameData.Instance.transform;

                            GameData.unitPool.Add(strRobot, myUnit.gameObject);

                            // Pooled copies are parked inactive under the GameData object until
                            // the battle activates them.
                            myUnit.gameObject.SetActive(false);
                        }
                    }

                    SceneManager.LoadScene("WorldMap");     
                }
            }
        }
    }



    /// <summary>
    /// Performs the same pool preload as ToBattle without the fuel check or the scene change.
    /// </summary>
    public void InitUnitPool()
    {
        int nHaveRobot = PlayerPrefs.GetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, 0);
        if (nHaveRobot > 0)
        {
            for (int i = 0; i < 5; i++)
            {
                string strRobot = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), string.Empty);
                if (strRobot.Length <= 0)
                    continue;

                if (!GameData.unitPool.ContainsKey(strRobot))
                {
                    GameObject myUnitPrefab = Resources.Load("Unit/" + strRobot) as GameObject;
                    Unit myUnit = Instantiate(myUnitPrefab.GetComponent<Unit>());

                    myUnit.name = strRobot;
                    myUnit.transform.parent = GameData.Instance.transform;

                    GameData.unitPool.Add(strRobot, myUnit.gameObject);

                    myUnit.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns the PlayerPrefs key (SAVE_KEY_HAVEUNIT followed by its 1-based index) that holds the
    /// given unit id, not the id itself. It scans HAVEUNIT1..HAVEUNITcount in order and returns the
    /// first match, or an empty string when the unit is not owned.
    /// </summary>
    public string GetHaveUnitFromName(string strName)
    {
        int nHaveUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT);
        for (int i = 0; i < nHaveUnitCount; i++)
        {
            string strHaveUnitKey = GameData.SAVE_KEY_HAVEUNIT + (i + 1);
            string strUnit = PlayerPrefs.GetString(strHaveUnitKey);
            if (strUnit.Equals(strName))
                return strHaveUnitKey;
        }
        return string.Empty;
    }

    public void OpenUnitListPopup(string strUnitType, int nSlotNum)
    {
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);

        unitListPopup.SetActive(true);
        // An unrecognised type string leaves the popup on the Knight tab.
        UnitListPopup.UnitType unitType = UnitListPopup.UnitType.Knight;
        switch (strUnitType)
        {
            case "knight":
                {
                    unitType = UnitListPopup.UnitType.Knight;
                    break;
                }
            case "tanker":
                {
                    unitType = UnitListPopup.UnitType.Tanker;
                    break;
                }
            case "healer":
                {
                    unitType = UnitListPopup.UnitType.Healer;
                    break;
                }
            case "dealer":
                {
                    unitType = UnitListPopup.UnitType.Dealer;
                    break;
                }
        }

        // The focused slot is set before the tab is selected and the list rebuilt, so the list is
        // built for that slot. ForceUpdate runs before the scroll value is set to 0, which starts
        // the list at the top.
        unitListPopup.GetComponent<UnitListPopup>().nFocusedSlotNum = nSlotNum;
        unitListPopup.GetComponent<UnitListPopup>().OnSelectTAb(unitType);
        unitListPopup.GetComponent<UnitListPopup>().UpdateList();
        unitListPopup.GetComponent<UnitListPopup>().scrollBar.ForceUpdate();
        unitListPopup.GetComponent<UnitListPopup>().scrollBar.value = 0;
        unitListPopup.GetComponent<UnitListPopup>().DeActiveButtonsOff();
    }

    public void CloseUnitListPopup()
    {
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);

        // Restores the main buttons and the popup's deactivated buttons before hiding it, undoing
        // DeActiveButtonsOff from OpenUnitListPopup.
        buttons.SetActive(true);
        unitListPopup.GetComponent<UnitListPopup>().DeActiveButtonsOn();
        unitListPopup.SetActive(false);
    }

    /// <summary>
    /// 공통 텍스트 출력 함수.
    /// </summary>
    /// <param name="strText">컨텐츠별 text</param>
    public void ShowCommonText(string strText)
    {
        commonText.gameObject.SetActive(true);
        commonText.text = strText;
    }

    /// <summary>
    /// Appends a line to the on-screen log and does nothing when no label is assigned. A newline is
    /// inserted only when text already exists, so "a" followed by "b" gives "a\nb".
    /// </summary>
    public void AddDebugLog(string _strText)
    {
        if (DebugLog == null) return;

        string strText = DebugLog.text;
        int nLength = strText.Length;
        if (DebugLog.text.Length > 0)
        {
            strText = strText.Insert(nLength, "\n");
            nLength = strText.Length;
        }
        strText = strText.Insert(nLength, _strText);
        DebugLog.text = strText;
    }

    /// <summary>
    /// Deducts 1000 gold up front, then starts the gacha animation. When gold is short it shows a
    /// message and opens the cash shop without starting a pull or changing strSelectedGachaType.
    /// </summary>
    public void StartGachaAniGold()
    {
        int nHaveGold = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS);
        if (nHaveGold >= 1000)
        {
            PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, nHaveGold - 1000);
        }
        else
        {
            ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughGold));
            OpenCashShop();
            return;
        }

        strSelectedGachaType = "goldbox";
        gachaAni.SetActive(true);
    }

    public void StartGachaAniDia()
    {
        int nHaveDia = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS);
        // The cost is 10 diamonds, also hard-coded.
        if (nHaveDia >= 10)
        {
            // The diamonds are spent here, before the draw, exactly as the gold variant does.
            PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, nHaveDia - 10);
        }
        else
        {
            ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughDia));
            OpenCashShop();
            return;
        }

        strSelectedGachaType = "diabox";
        gachaAni.SetActive(true);

    }

    /// <summary>
    /// run-time에 갖고 있던 아이템 정보 불러와서 갱신해주는 함수.
    /// </summary>
    public void CreateGachaItem(string _strMachanicName)
    {
        // Dark Filter Setting
        darkFilter.SetActive(true);

        // An empty name means a normal random pull: one of the four types is picked uniformly,
        // then RandGachaUnit picks a unit of that type. A non-empty name is used as given, and its
        // type is the last entry of the array found in the lowercased name.
        string strMechanicType = string.Empty;
        string strMachanicName = string.Empty;
        string[] strArrayMechanicType = { "knight", "tanker", "healer", "dealer" };
        if (_strMachanicName.Length <= 0)
        {
            strMechanicType = strArrayMechanicType[UnityEngine.Random.Range(0, strArrayMechanicType.Length)];
            strMachanicName = RandGachaUnit(strMechanicType);
        }
        else
        {
            //엔드 모드 
            strMachanicName = _strMachanicName;
            for (int i = 0; i < strArrayMechanicType.Length; i++)
            {
                if (strMachanicName.ToLower().IndexOf(strArrayMechanicType[i]) != -1)
                {
                    strMechanicType = strArrayMechanicType[i];
                }
            }
        }
        
        // Hides the holder of every Unit in the popup, then shows only the child named after the
        // drawn unit id. That child may carry the Unit itself or hold it one level down.
        Unit[] units = unitPopup.GetComponentsInChildren<Unit>();
        for (int i = 0; i < units.Length; i++)
        {
            units[i].transform.parent.gameObject.SetActive(false);
        }
        GameObject unitHolder = unitPopup.transform.FindChild(strMachanicName).gameObject;
        unitHolder.SetActive(true);
        Unit unit = unitHolder.GetComponentInChildren<Unit>();
        if (unit == null)
        {
            unit = unitHolder.GetComponent<Unit>();
        }
        unit.name = strMachanicName;
        unit.strUnitType = strMechanicType;

        unit.GetComponent<UnitAni>().SetIdle();

        // 레벨 저장.
        bool bIsChecked = false;
		// nLevel ends up as the unit's new 0-based level. An owned unit with stored level 2
		// becomes 3 and is saved; a newly drawn unit stays 0.
		int nLevel = 0;
        int nHaveUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT);
        for (int i = 0; i < nHaveUnitCount; i++)
        {
            string strHaveUnit = PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + (i + 1), string.Empty);
            Debug.Log("CreateGachaItem strHaveUnit=" + strHaveUnit + " unit.name=" + unit.name);
            if (strHaveUnit.Equals(unit.name))
            {
                nLevel = PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + strHaveUnit, -1);
                Debug.Log("UnitLevel_" + strHaveUnit + "=" + nLevel);
                // A stored level of -1 or a missing level does not count as owned, so bIsChecked
                // stays false and the append branch below runs.
                if(nLevel > -1) 
					bIsChecked = true;
				nLevel++;

                PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + strHaveUnit, nLevel);
                break;
            }
        }

        // 기존에 뽑았던 캐릭터가 아니라면 저장.
        if (bIsChecked == false)
        {
            // A new unit is appended as entry count+1 with level 0, and the count is raised so
            // later scans include it.
            PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + (nHaveUnitCount + 1), strMachanicName);
            PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + unit.name, 0);     // 0 => Level 1
            PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, nHaveUnitCount + 1);
        }

        unitPopup.gameObject.SetActive(true);
        // The title shows the 1-based level, e.g. stored level 3 shows "(LV.4)".
        unitPopup.UnitName.text = AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "iname") + "(LV." + (nLevel + 1) + ")";

		//위치에 따른 속성값이 변하는 것들.
		if( unit.strUnitType.Equals("tanker") )
		{
            // Each type grows one stat per level: tanker +10 HP, healer +5 SP, knight +2 damage,
            // dealer +1 range. The other types show the raw sheet value.
            unitPopup.valeuNodes[0].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "totalhp")) + (nLevel *10));
		}
		else
		{
            unitPopup.valeuNodes[0].value.text = "" + AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "totalhp");
		}

		if( unit.strUnitType.Equals("healer"))
		{
            unitPopup.valeuNodes[1].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "totalsp")) + (nLevel * 5));
		}
		else
		{
            unitPopup.valeuNodes[1].value.text = "" + AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "totalsp");
		}

		if( unit.strUnitType.Equals("knight") )
		{
            unitPopup.valeuNodes[2].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "damage")) + (nLevel * 2));
		}
		else
		{
            unitPopup.valeuNodes[2].value.text = "" + AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "damage");
		}

		//상식적으로 수정값이 없을듯 해서.
        unitPopup.valeuNodes[3].value.text = AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "defense");
        // Fire rate is parsed with the invariant culture so a value such as "0.5" reads the same
        // on any device locale, and it is shown times 100, i.e. 50.
        unitPopup.valeuNodes[4].value.text = "" + (float.Parse(AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "firerate"), CultureInfo.InvariantCulture) * 100f);

		if( unit.strUnitType.Equals("dealer") )
		{
            unitPopup.valeuNodes[5].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "attackrange")) + nLevel);
		}
		else
		{
            unitPopup.valeuNodes[5].value.text = "" + AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "attackrange");
		}

		//Skill
        string skillindex = AutoXmlParser.Instance.getAttributeFind(unit.strUnitType, "index", unit.name, "skillindex");
        // Looks up the skill text column named after the device locale plus "reference". When that
        // is empty it falls back to "enreference", then to "engreference".
        string skill = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillindex, GameData.getLocale().ToLower() + "reference");
		if( skill.Length <= 0 )
		{
            skill = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillindex, "enreference");
		}
        if (skill.Length <= 0)
        {
            skill = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillindex, "engreference");
        }
        unitPopup.Skill.text = skill;


		// All six up-arrows are hidden before at most one is shown again for a repeat draw, so
		// valeuNodes needs at least six entries.
		for (int i = 0; i < 6; i++)
		{
			unitPopup.valeuNodes[i].upArrow.gameObject.SetActive(false);
			unitPopup.valeuNodes[i].upValue.gameObject.SetActive(false);
		}

		//Up Value
		if( bIsChecked ) {
            int defaultValue = 0;
            int tempValue = 0;

			switch(unit.strUnitType)
			{
			case "knight":
				//0. Attack
				unitPopup.valeuNodes[2].upArrow.gameObject.SetActive (true);
				unitPopup.valeuNodes[2].upValue.gameObject.SetActive (true);

				// The text already has nLevel*2 added, so that bonus is taken off to get the base.
				defaultValue = int.Parse (unitPopup.valeuNodes[2].value.text) - (nLevel * 2);
				tempValue = defaultValue + ((nLevel - 1) * 2);
				unitPopup.valeuNodes[2].value.text = tempValue.ToString ();
				tempValue = defaultValue + (nLevel * 2);
				unitPopup.valeuNodes[2].upValue.text = tempValue.ToString ();
				break;

			case "tanker":
				//1. HP
				unitPopup.valeuNodes[0].upArrow.gameObject.SetActive (true);
				unitPopup.valeuNodes[0].upValue.gameObject.SetActive (true);

				// Same recovery for HP at 10 per level: base 500 at nLevel 2 gives text 520, so
				// the value shows 510 and the up value shows 520.
				defaultValue = int.Parse (unitPopup.valeuNodes[0].value.text) - (nLevel * 10);
				tempValue = defaultValue + ((nLevel - 1) * 10);
				unitPopup.valeuNodes[0].value.text = tempValue.ToString ();
				tempValue = defaultValue + (nLevel * 10);
				unitPopup.valeuNodes[0].upValue.text = tempValue.ToString ();
				break;

			case "healer":
				//2. SP
				unitPopup.valeuNodes[1].upArrow.gameObject.SetActive (true);
				unitPopup.valeuNodes[1].upValue.gameObject.SetActive (true);

				defaultValue = int.Parse (unitPopup.valeuNodes[1].value.text) - (nLevel * 5);
				tempValue = defaultValue + ((nLevel - 1) * 5);
				unitPopup.valeuNodes[1].value.text = tempValue.ToString ();
				tempValue = defaultValue + (nLevel * 5);
				unitPopup.valeuNodes[1].upValue.text = tempValue.ToString ();
				break;

			case "dealer":
				//3. Range
				unitPopup.valeuNodes[5].upArrow.gameObject.SetActive (true);
				unitPopup.valeuNodes[5].upValue.gameObject.SetActive (true);

				// Range grows by 1 per level: base 4 at nLevel 2 gives text 6, so the value shows
				// 5 and the up value shows 6.
				defaultValue = int.Parse (unitPopup.valeuNodes[5].value.text) - nLevel;
				tempValue = defaultValue + ((nLevel - 1) * 1);
				unitPopup.valeuNodes[5].value.text = tempValue.ToString ();
				tempValue = defaultValue + (nLevel * 1);
				unitPopup.valeuNodes[5].upValue.text = tempValue.ToString ();
				break;
			}
		}

        // The gacha animation is closed one second after the result is prepared, leaving the
        // detail popup visible.
        Invoke("EndGacha", 1f);
    }

    public void EndGacha()
    {
        gachaAni.SetActive(false);
    }

    /// <summary>
    /// Also turns off the dark filter that CreateGachaItem turned on.
    /// </summary>
    public void CloseUnitDetailPopup()
    {
        // Dark Filter Setting
        darkFilter.SetActive(false);
        unitPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// 가챠로 유닛 뽑기 하는 함수.
    /// </summary>
    /// <param name="strMechanicType">
    /// 가챠에서 뽑을 유닛 타입. (Knight, Dealer, Healer, Tanker)
    /// </param>
    /// <returns>
    /// 유닛 인덱스
    /// </returns>
    private string RandGachaUnit(string strMechanicType)
    {
        // The roll lies between 0.01 and 1.01 and is tested against each pclass value in turn,
        // from grade 5 down, as a cumulative upper bound. With pclass5 0.05 and pclass4 0.20, a
        // roll of 0.12 lands in grade 4. Any roll above pclass2 falls through to grade 1.
        float fRand = UnityEngine.Random.value + 0.01f;
        float fGachaClass5P = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass5"), CultureInfo.InvariantCulture);
        float fGachaClass4P = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass4"), CultureInfo.InvariantCulture);
        float fGachaClass3P = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass3"), CultureInfo.InvariantCulture);
        float fGachaClass2P = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass2"), CultureInfo.InvariantCulture);
        float fGachaClass1P = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass1"), CultureInfo.InvariantCulture);

        // The chosen grade's rows are collected by walking every row of the type's sheet, and one
        // of them is returned uniformly. Random.Range with an int upper bound excludes that bound,
        // so nRand is a valid index when the list is non-empty.
        int nXmlDataCount = AutoXmlParser.Instance.getSheetAttributeList(strMechanicType, "index").Count;
        List<string> indexList = new List<string>();

        if (fRand <= fGachaClass5P)
        {
            for (int i = 0; i < nXmlDataCount; i++)
            {
                if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("5"))
                {
                    indexList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
                }
            }
        }
        else if (fRand <= fGachaClass4P)
        {
            for (int i = 0; i < nXmlDataCount; i++)
            {
                if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("4"))
                {
                    indexList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
                }
            }
        }
        else if (fRand <= fGachaClass3P)
        {
            for (int i = 0; i < nXmlDataCount; i++)
            {
                if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("3"))
                {
                    indexList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
                }
            }
        }
        else if (fRand <= fGachaClass2P)
        {
            for (int i = 0; i < nXmlDataCount; i++)
            {
                if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("2"))
                {
                    indexList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
                }
            }
        }
        else
        {
            for (int i = 0; i < nXmlDataCount; i++)
            {
                if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("1"))
                {
                    indexList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
                }
            }
        }

        int nRand = UnityEngine.Random.Range(0, indexList.Count);
        return indexList[nRand];
    }

    public void GachaIn()
    {
        // GachaIn hides only the in button, while GachaOut hides both gacha buttons.
        buttonGachaIn.SetActive(false);
    }

    public void GachaOut()
    {
        buttonGachaIn.SetActive(false);
        buttonGachaOut.SetActive(false);
    }

    /// <summary>
    /// Returns from the purchase panel to the unit list, which is shown again.
    /// </summary>
    public void CloseBuyAndSpeech()
    {
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);

        buyAndSpeech.SetActive(false);
        unitListPopup.SetActive(true);
    }

    /// <summary>
    /// While the option screen is open, the BoxCollider of each object listed in
    /// UIOption.deActiveObjects is disabled so those objects stop taking touches.
    /// closeOptionScreenR turns them back on, and objects without a collider are skipped.
    /// </summary>
    public void showOptionScreenR()
    {
        OptionScreenR.SetActive(true);
        UIOption script = OptionScreenR.GetComponent<UIOption>();

        for (int i = 0; i < script.deActiveObjects.Length; i++)
        {
            BoxCollider bc = script.deActiveObjects[i].GetComponent<BoxCollider>();
            if (bc != null) bc.enabled = false;
        }
    }

    public void closeOptionScreenR()
    {
        Debug.Log("closeOptionScreenR");
        OptionScreenR.SetActive(false);
        UIOption script = OptionScreenR.GetComponent<UIOption>();

        for (int i = 0; i < script.deActiveObjects.Length; i++)
        {
            BoxCollider bc = script.deActiveObjects[i].GetComponent<BoxCollider>();
            if (bc != null) bc.enabled = true;
        }
    }

    public void OpenCouponPopup()
    {
        couponPopup.SetActive(true);
    }

    public void CloseCouponPopup()
    {
        couponPopup.SetActive(false);
    }

    public void OpenCashShop()
    {
        cashShopPopup.SetActive(true);
    }

    public void CloseCashShop()
    {
        cashShopPopup.SetActive(false);
    }

    public void OpenInvent()
    {
        invent.SetActive(true);
    }

    public void CloseInvent()
    {
        invent.SetActive(false);
    }
}
