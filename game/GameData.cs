/*
 * Holds the shared save-key names, the click sound and menu music, the wait-label state and the
 * locale lookup. Other scripts reach it through Instance and the static key strings, which name
 * the stored PlayerPrefs entries. Awake creates the XML parser on the same object, keeps the
 * object across scene loads and initializes billing. It also resets the current planet and the
 * first-battle flag on every launch. Translated text is read from the parser's "translation" data,
 * keyed by the stored locale, or by the device language when none is stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// True while a wait is in progress; WorldMap reads it through IsWait to block leaving with the
	/// back key.
	/// </summary>
	private bool bIsWait;
	public UILabel lblWaitText;
	/// <summary>
	/// Set only as the last step of Awake, so IsInitOK reports whether Awake has finished.
	/// </summary>
	private bool bIsInited = false;

	// for save
	public static string SAVE_KEY_HAVEUNITCOUNT = "HaveUnitCount";
	public static string SAVE_KEY_HAVEUNIT = "HaveUnit";
	public static string SAVE_KEY_UNITLEVEL_ = "UnitLevel_";
	public static string SAVE_KEY_GOLDS = "Golds";
	public static string SAVE_KEY_SCORE = "Score";
	public static string SAVE_KEY_DIAMONDS = "Diamonds";
	public static string SAVE_KEY_FUEL = "Fuel";
	public static string SAVE_KEY_EQUIPEDUNITCOUNT = "EquipedUnitCount";
	public static string SAVE_KEY_EQUIPEDUNIT = "EquipedUnit";
	public static string SAVE_KEY_FUELCONSUME = "FuelConsum";
	public static string SAVE_KEY_MUSICVOL = "MusicVol";
	public static string SAVE_KEY_SOUNDVOL = "SoundVol";
	public static string SAVE_KEY_VIBRATION = "Vibration";
	public static string SAVE_KEY_STAGEINDEX = "StageIndex";
	public static string SAVE_KEY_ISIN_CHARACTER_ = "IsIn_character_";
	public static string SAVE_KEY_ISIN_ = "IsIn_";
	public static string SAVE_KEY_PLAYEDSTAGE = "PlayedStage";
	public static string SAVE_KEY_CLEAREDSTAGE = "ClearedStage";
	public static string SAVE_KEY_LASTCLEARSTAGE = "LastClearStage";
	public static string SAVE_KEY_ISFIRSTBATTLE = "IsFirstBattle";
	public static string SAVE_KEY_CURRENTSTAGE = "CurrentStage";
	public static string SAVE_KEY_CURRENTWORLD = "CurrentWorld";
	public static string SAVE_KEY_CURRENTPLANET = "Currentplanet";
	public static string SAVE_KEY_LASTCLEARMAP = "LastClearMap";
	public static string SAVE_KEY_ISPLAYERBUTTONPRESSED = "IsPlayerButtonPressed";

	public static string SAVE_KEY_LOCALTRANSLATION = "LocalTranslation";
	
	public static string SAVE_KEY_REVIEWCONFIRMED = "IsReviewConfirmed";
	public static string SAVE_KEY_LASTSAVEDTIME = "LastSavedTime";
	public SaveGameData saveGameData = new SaveGameData();
	private static GameData instance;
	//Sounds for Game
	public AudioClip clickSoundClip;
	public AudioClip menuBGM;

	//Static dictionary to store instantiated units
	public static Dictionary<string, GameObject> unitPool = new Dictionary<string, GameObject>();

	/// <summary>
	/// Lazily finds a GameData in the loaded scenes on first access and caches it; Awake does not
	/// assign instance, so until then a lookup happens, and it yields null if none exists.
	/// </summary>
	public static GameData Instance{
		get{
			if(instance == null){
				instance = FindObjectOfType<GameData>();
			}

			return instance;
		}
	}
	
	private void Awake(){
		AutoXmlParser.create(this.gameObject);
		DontDestroyOnLoad(this.gameObject);

		CyvotorBilling.init();

		// These run on every Awake, so the current planet is reset to 0 and the first-battle flag
		// to -1, which WorldMapPlayButton reads as "first battle not yet started".
		PlayerPrefs.SetInt(SAVE_KEY_CURRENTPLANET, 0);
		PlayerPrefs.SetInt(SAVE_KEY_ISFIRSTBATTLE, -1);

		bIsInited = true;
	}

	/// <summary>
	/// The enum's integer value is passed as the index and the locale code as the attribute name,
	/// e.g. LocaleText.Save (8) with locale "KO" reads index 8, attribute "KO".
	/// </summary>
	public static String getTranslatedString(LocaleText nIndex)
	{
		string strLocale = getLocale();
		return AutoXmlParser.Instance.getXmlAttributeIndexItem("translation", (int)nIndex, strLocale);
	}

	/// <summary>
	/// Empty strings are ignored, so setLocale never stores an empty value; getLocale treats an
	/// empty stored value as unset anyway.
	/// </summary>
	public static void setLocale(String str)
	{
		if(str.Length > 0)
			PlayerPrefs.SetString(SAVE_KEY_LOCALTRANSLATION, str);
	}

	public static String getLocale()
	{
		// When nothing is stored, the device language is used and saved, so later calls keep
		// returning that code even if the system language changes, until setLocale replaces it.
		string strLocale = PlayerPrefs.GetString(SAVE_KEY_LOCALTRANSLATION, string.Empty);

		if(strLocale.Length <= 0)
		{
			strLocale = getDeviceLocale();
			PlayerPrefs.SetString(SAVE_KEY_LOCALTRANSLATION, strLocale);
		}

		return strLocale;
	}

	/// <summary>
	/// Returns a two-letter code for each listed language, except Portuguese, which gives "PT-BR";
	/// every unlisted language falls back to "EN".
	/// </summary>
	public static String getDeviceLocale()
	{
		switch(Application.systemLanguage)
		{
		case SystemLanguage.Korean:
			return "KO";
		case SystemLanguage.Japanese:
			return "JA";
		case SystemLanguage.ChineseTraditional:
			return "CT";
		case SystemLanguage.ChineseSimplified:
			return "CS";
		case SystemLanguage.German:
			return "DE";
		case SystemLanguage.Italian:
			return "IT";
		case SystemLanguage.Spanish:
			return "ES";
		case SystemLanguage.French:
			return "FR";
		case SystemLanguage.Indonesian:
			return "ID";
		case SystemLanguage.Portuguese:
			return "PT-BR";
		case SystemLanguage.Vietnamese:
			return "VI";
		case SystemLanguage.Turkish:
			return "TR";
		case SystemLanguage.Thai:
			return "TH";
		case SystemLanguage.Russian:
			return "RU";
		default:
			return "EN";
		}
	}

	/// <summary>
	/// Values are explicit and non-contiguous because each one is the index read from the
	/// translation data; renumbering a member changes which string it shows.
	/// </summary>
	public enum LocaleText{ 
		Save = 8, Load = 9, NoSavedData = 15, CloudSaveConfirm = 16, CloudLoadConfirm = 18, SaveSuccess = 22, LoadSuccess = 19,
		SaveFailed = 29, LoadFailed = 30, InputCouponNumber = 33, RewardTaked = 34, WrongCouponNumber = 35,
		ExitGame = 38, NotEnoughDia = 39, NotEnoughGold = 40,
		NotEnoughFuel = 41, NotEnoughSlot = 57, CommingSoonText = 52,
		GoldGacha = 53, CashGacha = 54, SameMachine = 55, ReviewConfirm = 56, CommingSoonStage = 58, FirstLoading = 59, MustEquiped = 60,
		Wait10MinuteAfterLastSave = 61
	}; 

	/// <summary>
	/// Shows or hides the wait label to match the flag; with no label assigned, only the flag
	/// changes. WaitToastController assigns lblWaitText in its Start.
	/// </summary>
	public void SetWait(bool _bIsWait)
	{
		Debug.Log("GameData.cs 145 _bIsWait="+ _bIsWait + " lblWaitText=" + lblWaitText);
		bIsWait = _bIsWait;

		if(lblWaitText != null)
		{
			lblWaitText.gameObject.SetActive(bIsWait);
		}
	}

	public bool IsWait()
	{
		return bIsWait;
	}

	public bool IsInitOK()
	{
		return bIsInited;
	}

}
