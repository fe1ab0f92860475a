/*
 * Runs a gacha pull in the hangar scene. It charges gold or diamonds using costs from the "gacha"
 * sheet, or takes a coupon code, then picks a unit, records it in PlayerPrefs and plays a timed
 * chain of animations that ends in a detail popup showing the unit's level and stats. The chain is
 * linked by Invoke calls that name methods as strings, so renaming a private method breaks the
 * sequence: StartGachaAni, then StartGachaIn when the door is closed, then GachaDoorOpen,
 * MechanicOn, MechanicAniStart, StartSkill and UnitDetailPopupOpenAni. StartGachaOut and
 * CameraBack run the way back, and UnitDetailClose restores the buttons and colliders.
 * bIsDoorOpened, bIsIn and strSelectedGachaType carry state between these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class HangerAni : MonoBehaviour
{
	public GameObject Slot;
	public GameObject MainAni;
	/// <summary>
	/// Needs at least three entries, each with a "play" clip. Index 0 is the clip paired with
	/// cameraRotateSound, played forward by StartGachaIn and backward by CameraBack. Index 1 plays
	/// forward in GachaDoorOpen and backward when closing. Index 2 plays forward only in
	/// GachaDoorOpen. Entries 1 and 2 also need an "idle" clip for StartGachaBackAni.
	/// </summary>
	public Animation[] anis;
	public GameObject AuraEffect;
	public GameObject Glow;
	public GameObject PointLight;
	public GameObject BlueSwirlyAura;
	public GameObject Mechanic;
	public GameObject GachaInButton;
	public GameObject GachaOutButton;
	public GameObject GachaBox;
	public MainScene mainScene;
	public GameObject unitDetailPopup;
	public GameObject unitDetailPopupText;
	/// <summary>
	/// Set true by GachaDoorOpen and cleared only by StartGachaOut. While it is true, a new pull
	/// skips StartGachaIn and goes straight to GachaDoorOpen.
	/// </summary>
	private bool bIsDoorOpened;
	public GameObject uiRoot;
	public GameObject[] gachaDisableButtons;
	public GameObject[] gachaDeActiveButtons;
	public AudioClip railArrivalSound;
	public AudioClip cameraRotateSound;
	public AudioClip dooropenSound;
	public AudioClip gachaSound;

	/// <summary>
	/// Row key in the "gacha" sheet whose pclass thresholds RandGachaUnit reads. The free, gold and
	/// diamond entry points set it. The coupon path never sets it and never calls RandGachaUnit.
	/// </summary>
	private string strSelectedGachaType;

	/// <summary>
	/// True when the pulled unit was already in the saved list with a saved level. It decides where
	/// the save snapshot is taken and whether the duplicate-unit text pops up.
	/// </summary>
	private bool bIsIn;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void StartGachaBackAni()
	{
		// Speed -1 with time set to the clip's length plays it from its end back to the start.
		// Every reversed clip in this class uses the same pattern.
		this.anis[0]["play"].speed = -1f;
		this.anis[0].Play("play");
		this.anis[0]["play"].time = this.anis[0]["play"].length;


		anis[1]["play"].time = 0f;
		anis[1].Play("idle");

		anis[2]["play"].time = 0f;
		anis[2].Play("idle");

		// MainAni's own Animation is stopped, rewound and disabled, and nothing in this class
		// enables it again.
		MainAni.GetComponent<Animation>().Stop();
		MainAni.GetComponent<Animation>()["play"].time = 0f;
		MainAni.GetComponent<Animation>().enabled = false;


		Mechanic.SetActive(false);
		
	}

	public void StartGachaOut()
	{
		GachaBox.SetActive(false);
		GachaOutButton.SetActive(false);
		// When the door is open it is closed first: StartGachaOut_DoorClose runs on the next
		// Invoke tick and calls CameraBack one second later. With the door shut, CameraBack runs
		// at once.
		if (bIsDoorOpened == true)
		{
			AudioManager.instance.Play2DSoundFX(dooropenSound);
			Mechanic.SetActive(false);
			Invoke("StartGachaOut_DoorClose", 0f);
			bIsDoorOpened = false;
		}
		else
		{
			CameraBack();
		}
	}

	private void StartGachaOut_DoorClose()
	{
		this.anis[1].Play("play");
		this.anis[1]["play"].speed = -1f;
		this.anis[1]["play"].time = this.anis[1]["play"].length;
		Invoke("CameraBack", 1f);
	}

	private void CameraBack()
	{

		AudioManager.instance.Play2DSoundFX(cameraRotateSound);

		this.anis[0].Play("play");
		this.anis[0]["play"].time = this.anis[0]["play"].length;
		this.anis[0]["play"].speed = -1f;
		// GachaBox returns two seconds after the reverse starts, and the rotate sound plays again
		// 1.1 seconds in.
		Invoke("DisableBackButton", 2f);
		Invoke("CameraRotateSound", 1.1f);
	}

	void CameraRotateSound()
	{
		AudioManager.instance.Play2DSoundFX(cameraRotateSound);
	}

	void DisableBackButton()
	{
		GachaBox.SetActive(true);
	}

	public void StartGachaIn()
	{
		AudioManager.instance.Play2DSoundFX(cameraRotateSound);

		Mechanic.SetActive(false);

		Animation ani = this.anis[0];
		ani.Play("play");
		ani["play"].time = 0;
		ani["play"].speed = 1f;
		// The delay is the clip's length at speed 1, so the door sequence begins as the forward
		// clip ends.
		Invoke("GachaDoorOpen", this.anis[0]["play"].length);
		Invoke("CameraRotateSound", 1.3f);
	}

	private void RailArrivalSound()
	{
		AudioManager.instance.Play2DSoundFX(railArrivalSound);
	}

	private void EnableBackButton()
	{
		GachaOutButton.SetActive(true);
		Animation ani = this.anis[0];
		ani.Stop("play");
		// Parks the stopped clip at its end time, the pose StartGachaIn finishes on.
		ani["play"].time = ani["play"].length;
	}

	public void StartGachaAniFree()
	{
		// Costs come from the "freebox" row. int.Parse throws if either attribute is not an
		// integer, and that happens before any currency is touched.
		int nGoldConsume = int.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "freebox", "goldconsume"));
		int nDiaConsume = int.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "freebox", "diaconsume"));

		strSelectedGachaType = "freebox";
		StartGachaAni(nGoldConsume, nDiaConsume, string.Empty);
	}

	public void StartGachaAniGold()
	{

		int nGoldConsume = int.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "goldbox", "goldconsume"));
		int nDiaConsume = int.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "goldbox", "diaconsume"));


		strSelectedGachaType = "goldbox";
		StartGachaAni(nGoldConsume, nDiaConsume, string.Empty);
	}

	public void StartGachaAniDia()
	{
		int nGoldConsume = int.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "diabox", "goldconsume"));
		int nDiaConsume = int.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", "diabox", "diaconsume"));


		strSelectedGachaType = "diabox";
		StartGachaAni(nGoldConsume, nDiaConsume, string.Empty);
	}

	public void StartGachaAniCoupon(string strCouponHeadTail)
	{
		// Passing -1 for both costs skips every currency check. It is also what selects the coupon
		// table below instead of a random draw.
		StartGachaAni(-1, -1, strCouponHeadTail);
	}

	public void StartGachaAni(int nGoldConsume, int nDiaConsume, string strCouponHeadTail)
	{
		

		// A cost of -1 means that currency is not charged. Example: holding 100 gold against a
		// cost of 150 shows NotEnoughGold, opens the cash shop and returns with nothing changed.
		if (nGoldConsume != -1)
		{
			int iHaveGolds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS);
			if (iHaveGolds >= nGoldConsume)
			{
				// Gold is taken before diamonds are checked; a diamond shortage below gives it back.
				PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, iHaveGolds - nGoldConsume);
			}
			else
			{
				mainScene.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughGold));
				mainScene.OpenCashShop();
				return;
			}
		}
		if (nDiaConsume != -1)
		{
			
			int iHaveDias = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS);
			if (iHaveDias >= nDiaConsume)
			{
				PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, iHaveDias - nDiaConsume);
			}
			else
			{
				if (nGoldConsume != -1)
					PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS) + nGoldConsume);
				mainScene.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughDia));
				mainScene.OpenCashShop();
				return;
			}
		}

		// 뽑기버튼 비활성화
		BoxCollider[] boxColliders = uiRoot.GetComponentsInChildren<BoxCollider>();
		// Every collider under uiRoot is turned off for the animation except the popup's
		// SecondaryObject. StartSkill later shows that object, and UnitDetailClose hides it and
		// turns all colliders back on.
		GameObject popupSecondaryObject = unitDetailPopup.GetComponent<StandardUI>().SecondaryObject;
		for (int i = 0; i < boxColliders.Length; i++)
		{                
			if (boxColliders[i].gameObject != popupSecondaryObject)
			{
				boxColliders[i].enabled = false;
			}
		}



		// UI refreshing.
		mainScene.UpdateUI();

		// Read before any new unit is appended, so it bounds the ownership loop, and count + 1
		// becomes the key number of a new entry.
		int iHaveUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT);

		string strMechanicType = string.Empty;
		string strUnitName = string.Empty;
		
		// A coupon string missing from this switch leaves strUnitName empty, so the load below
		// gets "Unit/" and unitPrefab is null.
		if (nGoldConsume == -1 && nDiaConsume == -1)
		{
			switch (strCouponHeadTail)
			{
				case "MI9YFK02":
					strMechanicType = "knight";
					strUnitName = "Knight_1_2";
					break;
				case "MEDIHH02":
					strMechanicType = "healer";
					strUnitName = "Healer_5_2";
					break;
				case "MEDIHE52":
					strMechanicType = "healer";
					strUnitName = "Healer_5_2";
					break;
				case "MEDIHL02":
					strMechanicType = "tanker";
					strUnitName = "Tanker_3_1";
					break;
				case "LIBRHR02":
					strMechanicType = "healer";
					strUnitName = "Healer_6_1";
					break;
				case "ARTEDN01":
					strMechanicType = "dealer";
					strUnitName = "Dealer_7_1";
					break;
				case "HERMTF01":
					strMechanicType = "tanker";
					strUnitName = "Tanker_3_4";
					break;
			}
		}
		else
		{
			// Random.Range with int bounds excludes the upper bound, so each of the four types has
			// a one-in-four chance before the grade roll.
			string[] strMechanics = { "knight", "tanker", "healer", "dealer" };
			strMechanicType = strMechanics[Random.Range(0, strMechanics.Length)];
			strUnitName = RandGachaUnit(strMechanicType);
		}

		

		GameObject unitPrefab = Resources.Load("Unit/" + strUnitName) as GameObject;
		Unit unit = GameObject.Instantiate(unitPrefab.GetComponent<Unit>());
		// The name and type set here are the keys StartSkill uses for sheet lookups and the
		// PlayerPrefs level key. The name must therefore match both a prefab under Unit/ and the
		// type sheet's "index" column.
		unit.name = strUnitName;
		unit.strUnitType = strMechanicType;

		int iUnitCount = Slot.transform.childCount;
		// Destroy is deferred to the end of the frame, so the existing children stay valid while
		// this loop walks them. The new unit is parented only afterwards, so once the old units
		// are gone it is the GetChild(0) that StartSkill reads.
		for (int i = iUnitCount - 1; i >= 0; i--)
		{
			Destroy(Slot.transform.GetChild(i).gameObject);
		}
		
		unit.transform.parent = Slot.transform;
		unit.transform.localEulerAngles = new Vector3(0, 180, 0);		
		unit.transform.localPosition = new Vector3(0, -5f, 0);
		Debug.Log("StartGachaAni - 289 localScale=" + unit.transform.localScale);
		Vector3 localScale = unit.transform.localScale;
		localScale *= 3;
		unit.transform.localScale = localScale;

		unit.GetComponent<UnitAni>().SetIdle();


		// Stays hidden until StartSkill activates it together with the popup.
		Slot.SetActive(false);

		bIsIn = false;
		// The unit counts as owned only if its name is in the saved list and it also has a level
		// key. bIsIn then decides whether the unit is appended and where the snapshot is taken.
		for (int ii = 0; ii < iHaveUnitCount; ii++)
		{
			string strSavedUnitName = PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + (ii + 1), string.Empty);
			if (strSavedUnitName.Equals(unit.name))
			{
				int iLevel = PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + strSavedUnitName, -1);
				
				if (iLevel > -1)
				{
					bIsIn = true;
				}
				break;
			}
		}
		
		if (bIsIn == false)
		{
			// A new unit is appended with no level key, so StartSkill reads -1 for it and raises
			// that to 0.
			PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT + (iHaveUnitCount + 1), strUnitName);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, iHaveUnitCount + 1);
		}

		GachaOutButton.SetActive(false);

		GachaBox.SetActive(false);
		for (int i = 0; i < gachaDisableButtons.Length; i++)
		{
			if (gachaDisableButtons[i] != null)
			{
				gachaDisableButtons[i].SetActive(false);
			}
		}

		for (int i = 0; i < gachaDeActiveButtons.Length; i++)
		{
			if (gachaDeActiveButtons[i] == null)
				continue;

			BoxCollider tmpBoxCollider = gachaDeActiveButtons[i].GetComponent<BoxCollider>();
			if (tmpBoxCollider != null)
			{
				tmpBoxCollider.enabled = false;
			}
		}
		

		

		// With the door already open, the rotate in StartGachaIn is skipped and GachaDoorOpen runs
		// at once.
		if (bIsDoorOpened == true)
		{
            AudioManager.instance.Play2DSoundFX(dooropenSound);
			Mechanic.SetActive(false);
			GachaDoorOpen();
		}
		else
		{
			StartGachaIn();
		}

		// A new unit is saved here. A duplicate is saved from UnitDetailPopupOpenAni, after
		// StartSkill has stored its raised level.
		if (bIsIn == false)
		{
			GameData.Instance.GetComponent<SavedGames>().CreateNewSnapshot(false);
		}
	}

	/// <summary>
	/// Draws a grade from the thresholds in the selected gacha row, then picks uniformly among the
	/// mechanic sheet's rows of that grade and returns that row's "index" value, which
	/// StartGachaAni loads as a prefab name.
	/// </summary>
	private string RandGachaUnit(string strMechanicType)
	{
		// fRandom lies between 0.01 and 1.01, so any roll above pclass2 falls through to grade 1.
		float fRandom = Random.value + 0.01f;

		float f5 = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass5"), CultureInfo.InvariantCulture);
		float f4 = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass4"), CultureInfo.InvariantCulture);
		float f3 = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass3"), CultureInfo.InvariantCulture);
		float f2 = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass2"), CultureInfo.InvariantCulture);
		float f1 = float.Parse(AutoXmlParser.Instance.getAttributeFind("gacha", "idataindex", strSelectedGachaType, "pclass1"), CultureInfo.InvariantCulture);

		int iUnitCount = AutoXmlParser.Instance.getSheetAttributeList(strMechanicType, "index").Count;

		List<string> rareList = new List<string>();

		// Thresholds are tested from grade 5 down and act as cumulative bounds. Example: with
		// pclass5 0.05, pclass4 0.2 and pclass3 0.5, a roll of 0.15 fails the first test and
		// passes the second, giving grade 4.
		if (fRandom <= f5)
		{
			for (int i = 0; i < iUnitCount; i++)
			{
				if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("5"))
				{
					rareList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
				}
			}
		}
		else if (fRandom <= f4)
		{
			for (int i = 0; i < iUnitCount; i++)
			{
				if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("4"))
				{
					rareList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
				}
			}

		}
		else if (fRandom <= f3)
		{
			for (int i = 0; i < iUnitCount; i++)
			{
				if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("3"))
				{
					rareList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
				}
			}
		}
		else if (fRandom <= f2)
		{
			for (int i = 0; i < iUnitCount; i++)
			{
				if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("2"))
				{
					rareList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
				}
			}

		}
		else
		{
			for (int i = 0; i < iUnitCount; i++)
			{
				if (AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "grade").Equals("1"))
				{
					rareList.Add(AutoXmlParser.Instance.getXmlAttributeIndexItem(strMechanicType, i, "index"));
				}
			}

		}


		// Precondition: the mechanic sheet must hold at least one row of the drawn grade, because
		// rareList is indexed without checking its count.
		int randomUnitIdx = Random.Range(0, rareList.Count);
		return rareList[randomUnitIdx];
	}
	
	private void StartGachaAni_DoorClose()
	{
		// Reverses the door clip, then reopens it one second later through GachaDoorOpen.
		AudioManager.instance.Play2DSoundFX(dooropenSound);

		this.anis[1].Play("play");
		this.anis[1]["play"].speed = -1f;
		this.anis[1]["play"].time = this.anis[1]["play"].length;

		Invoke("GachaDoorOpen", 1f);
	}

	private void GachaDoorOpen()
	{
		AudioManager.instance.Play2DSoundFX(dooropenSound);

		Mechanic.SetActive(false);
		this.anis[1].Play("play");
		// Both clips start part way in, at 1.5 and 1.25 seconds, skipping their opening frames.
		this.anis[1]["play"].time = 1.5f;
		this.anis[1]["play"].speed = 1f;

		this.anis[2].Play("play");
		this.anis[2]["play"].time = 1.25f;
		this.anis[2]["play"].speed = 1f;

		// Timeline from this call: aura at 0 s, rail sound at 1 s, glow, light, swirl and gacha
		// sound at 2.5 s, all effects off at 4 s, Mechanic shown at 4.3 s.
		Invoke("AuraEffectOn", 0f);
		Invoke("AuraEffectSubOn", 2.5f);
		Invoke("AuraEffectOff", 4f);
		Invoke("MechanicOn", 4.3f);

		Invoke("RailArrivalSound", 1f);

		bIsDoorOpened = true;
	}
	
	private void AuraEffectOn()
	{
		AuraEffect.SetActive(true);
	}

	private void AuraEffectSubOn()
	{
		AudioManager.instance.Play2DSoundFX(gachaSound);

		Glow.SetActive(true);
		PointLight.SetActive(true);
		BlueSwirlyAura.SetActive(true);
	}

	private void AuraEffectOff()
	{
		Glow.SetActive(false);
		PointLight.SetActive(false);
		BlueSwirlyAura.SetActive(false);
		AuraEffect.SetActive(false);
	}

	private void MechanicOn()
	{
		Mechanic.SetActive(true);
		Mechanic.GetComponent<Animation>().Play("play");
		Mechanic.GetComponent<Animation>()["play"].time = 2.3f;
		Mechanic.GetComponent<Animation>()["play"].speed = 1f;

		// The clip starts 2.3 seconds in, so this delay equals the time left in it, and
		// MechanicAniStart waits one more second before StartSkill. With a 5-second clip,
		// StartSkill runs 3.7 seconds after MechanicOn.
		Invoke("MechanicAniStart", Mechanic.GetComponent<Animation>()["play"].length - Mechanic.GetComponent<Animation>()["play"].time);
	}

	private void MechanicAniStart()
	{
		Invoke("StartSkill", 1f);
	}

	private void StartSkill()
	{
		this.anis[1].Play("play");
		this.anis[1]["play"].speed = -1f;
		this.anis[1]["play"].time = this.anis[1]["play"].length;

		// The first child of Slot is the unit StartGachaAni instantiated, and its name and
		// strUnitType key every lookup below.
		Unit slotUnit = Slot.transform.GetChild(0).GetComponent<Unit>();
		UnitAni slotUnitAni = slotUnit.GetComponent<UnitAni>();

		unitDetailPopup.SetActive(true);

		UnitDetailPopup tmpUnitDetailPopup = unitDetailPopup.GetComponent<UnitDetailPopup>();


		string strSkillIndex = AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "skillindex");
		// The skill name falls back from the locale's "<locale>reference" column to "enreference",
		// then to "engreference", whenever the previous lookup is empty.
		string strSkillName = AutoXmlParser.Instance.getAttributeFind("skill", "index", strSkillIndex, GameData.getLocale().ToLower()+ "reference");
		if (strSkillName.Length <= 0)
		{
			strSkillName = AutoXmlParser.Instance.getAttributeFind("skill", "index", strSkillIndex, "enreference");
		}

		if (strSkillName.Length <= 0 )
		{
			strSkillName = AutoXmlParser.Instance.getAttributeFind("skill", "index", strSkillIndex, "engreference");
		}

		tmpUnitDetailPopup.Skill.text = strSkillName;

		// All six stat nodes start without arrows. Only the bWasOwned branch below turns one back
		// on.
		for (int i = 0; i < 6; i++)
		{
			tmpUnitDetailPopup.valeuNodes[i].upArrow.gameObject.SetActive(false);
			tmpUnitDetailPopup.valeuNodes[i].upValue.gameObject.SetActive(false);
		}


		int iUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT);//1번부터 있음
		bool bWasOwned = false;
		int iUnitLv = 0;
		for (int i = 0; i < iUnitCount; i++)
		{
			string strSavedUnitName = PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + (i + 1), string.Empty);
			if (strSavedUnitName.Equals(slotUnit.name))
			{
				iUnitLv = PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + strSavedUnitName, -1);
				Debug.Log("UnitLevel_" + strSavedUnitName + "=" + iUnitLv);
				if (iUnitLv > -1)
				{
					bWasOwned = true;
				}

				// A new unit's -1 becomes 0, and an owned unit goes up by one. The name shows
				// iUnitLv + 1, so a new unit reads LV.1 and one saved at level 1 reads LV.3.
				iUnitLv += 1;
				PlayerPrefs.SetInt(GameData.SAVE_KEY_UNITLEVEL_ + strSavedUnitName, iUnitLv);
				break;
			}
		}
		
		tmpUnitDetailPopup.UnitName.text = AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "iname") + "(LV." + (iUnitLv + 1) + ")";

		// Each type adds a per-level bonus to one stat: tanker hp +10, healer sp +5, knight damage
		// +2, dealer attack range +1. Example: a tanker with totalhp 100 at level 2 shows 120.
		if (slotUnit.strUnitType.Equals("tanker"))
			tmpUnitDetailPopup.valeuNodes[0].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "totalhp")) + (iUnitLv * 10));
		else
			tmpUnitDetailPopup.valeuNodes[0].value.text = "" + AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "totalhp");
		if (slotUnit.strUnitType.Equals("healer"))
			tmpUnitDetailPopup.valeuNodes[1].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "totalsp")) + (iUnitLv * 5));
		else
			tmpUnitDetailPopup.valeuNodes[1].value.text = "" + AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "totalsp");
		if(slotUnit.strUnitType.Equals("knight"))
			tmpUnitDetailPopup.valeuNodes[2].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "damage")) + (iUnitLv * 2));
		else
			tmpUnitDetailPopup.valeuNodes[2].value.text = "" + AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "damage");
		
		tmpUnitDetailPopup.valeuNodes[3].value.text = "" + AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "defense");
		// Fire rate is multiplied by 100 for display, so 0.5 shows as 50.
		tmpUnitDetailPopup.valeuNodes[4].value.text = "" + (float.Parse(AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "firerate"), CultureInfo.InvariantCulture) * 100);
		if (slotUnit.strUnitType.Equals("dealer"))
			tmpUnitDetailPopup.valeuNodes[5].value.text = "" + (int.Parse(AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "attackrange")) + iUnitLv);
		else
			tmpUnitDetailPopup.valeuNodes[5].value.text = "" + AutoXmlParser.Instance.getAttributeFind(slotUnit.strUnitType, "index", slotUnit.name, "attackrange");

		if (bWasOwned == true)
		{
			int iNextValue = 0;
			int iCurrent = 0;
			// Only the bonused stat gets the arrow. The other cases follow the knight example with
			// steps of 10, 5 and 1.
			switch (slotUnit.strUnitType)
			{
				case "knight":
					tmpUnitDetailPopup.valeuNodes[2].upArrow.gameObject.SetActive(true);
					tmpUnitDetailPopup.valeuNodes[2].upValue.gameObject.SetActive(true);

					// iCurrent is the base value: the text shows the previous level's value and the
					// arrow the new one. Knight damage 10 at level 2 shows 12 and arrow 14.
					iCurrent = int.Parse(tmpUnitDetailPopup.valeuNodes[2].value.text) - iUnitLv * 2;
					iNextValue = iCurrent + ((iUnitLv - 1) * 2);
					tmpUnitDetailPopup.valeuNodes[2].value.text = iNextValue.ToString();
					iNextValue = iCurrent + (iUnitLv) * 2;
					tmpUnitDetailPopup.valeuNodes[2].upValue.text = iNextValue.ToString();
					break;
				case "tanker":
					tmpUnitDetailPopup.valeuNodes[0].upArrow.gameObject.SetActive(true);
					tmpUnitDetailPopup.valeuNodes[0].upValue.gameObject.SetActive(true);
					iCurrent = int.Parse(tmpUnitDetailPopup.valeuNodes[0].value.text) - iUnitLv * 10;
						iNextValue = iCurrent + ((iUnitLv - 1) * 10);
					tmpUnitDetailPopup.valeuNodes[0].value.text = iNextValue.ToString();
					iNextValue = iCurrent + (iUnitLv) * 10;
					tmpUnitDetailPopup.valeuNodes[0].upValue.text = iNextValue.ToString();
					break;
				case "healer":
					tmpUnitDetailPopup.valeuNodes[1].upArrow.gameObject.SetActive(true);
					tmpUnitDetailPopup.valeuNodes[1].upValue.gameObject.SetActive(true);
					iCurrent = int.Parse(tmpUnitDetailPopup.valeuNodes[1].value.text) - iUnitLv * 5;
						iNextValue = iCurrent + ((iUnitLv - 1) * 5);
					tmpUnitDetailPopup.valeuNodes[1].value.text = iNextValue.ToString();
					iNextValue = iCurrent + (iUnitLv) * 5;
					tmpUnitDetailPopup.valeuNodes[1].upValue.text = iNextValue.ToString();
					break;
				case "dealer":
					tmpUnitDetailPopup.valeuNodes[5].upArrow.gameObject.SetActive(true);
					tmpUnitDetailPopup.valeuNodes[5].upValue.gameObject.SetActive(true);
					iCurrent = int.Parse(tmpUnitDetailPopup.valeuNodes[5].value.text) - iUnitLv;
						iNextValue = iCurrent + ((iUnitLv - 1) * 1);
					tmpUnitDetailPopup.valeuNodes[5].value.text = iNextValue.ToString();
					iNextValue = iCurrent + (iUnitLv) * 1;
					tmpUnitDetailPopup.valeuNodes[5].upValue.text = iNextValue.ToString();
					break;

			}
		}

		Slot.SetActive(true);
		
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
        // The popup starts flat, with Y scale 0, and UnitDetailPopupOpenAni grows it every 0.1
        // seconds.
        unitDetailPopup.transform.localScale = new Vector3(1, 0, 1);
		InvokeRepeating("UnitDetailPopupOpenAni", 0f, 0.1f);

		
		Mechanic.SetActive(false);

		// Mechanic is reparented into the popup at a fixed offset. UnitDetailClose reverses this
		// by returning it under MainAni's "Mecanic" child.
		Mechanic.transform.parent = unitDetailPopup.transform;
		Mechanic.transform.localPosition = new Vector3(140f, -100f, -300f);
		Mechanic.transform.GetChild(0).localPosition = Vector3.zero;
		Mechanic.transform.GetChild(0).localScale = Vector3.one;
		// Tanker_3_4 gets half the scale of any other first child, 20 instead of 40.
		if (Mechanic.transform.GetChild(0).name.Equals("Tanker_3_4"))
		{
			Mechanic.transform.localScale = new Vector3(20f, 20f, 20f);
		}
		else
		{
			Mechanic.transform.localScale = new Vector3(40f, 40f, 40f);
		}
		

		Mechanic.layer = LayerMask.NameToLayer("UI");
		// Copies the UI layer to each transform returned, so the hierarchy shares Mechanic's
		// layer.
		Transform[] mechanicTransforms = Mechanic.GetComponentsInChildren<Transform>();
		for(int i = 0; i < mechanicTransforms.Length; i++)
		{
			mechanicTransforms[i].gameObject.layer = Mechanic.layer;
		}
		
		Mechanic.SetActive(true);

		// This is the object whose collider StartGachaAni left enabled.
		unitDetailPopup.GetComponent<StandardUI>().SecondaryObject.SetActive(true);
		
		slotUnitAni.StartSkill();
	}

	private void UnitDetailPopupTextOpenAni()
	{
		Vector3 v3Temp = unitDetailPopupText.transform.localScale;
		// Grows the same way as the popup. At full size it waits one second, then
		// UnitDetailPopupTextCloseAni shrinks it.
		v3Temp.y = v3Temp.y + Time.deltaTime * 10;
		if (v3Temp.y > 1f)
		{
			v3Temp.y = 1f;
			unitDetailPopupText.transform.localScale = v3Temp;
			CancelInvoke("UnitDetailPopupTextOpenAni");
			InvokeRepeating("UnitDetailPopupTextCloseAni", 1f, 0.1f);
		}
		else
		{
			unitDetailPopupText.transform.localScale = v3Temp;
		}
	}

	private void UnitDetailPopupTextCloseAni()
	{
		Vector3 v3Temp = unitDetailPopupText.transform.localScale;
		v3Temp.y = v3Temp.y - Time.deltaTime * 10;
		// Shrinks by the same step and deactivates the text at zero, ending the repeat.
		if (v3Temp.y < 0f)
		{
			v3Temp.y = 0f;
			unitDetailPopupText.transform.localScale = v3Temp;
			unitDetailPopupText.SetActive(false);
			CancelInvoke("UnitDetailPopupTextCloseAni");
		}
		else
		{
			unitDetailPopupText.transform.localScale = v3Temp;
		}
	}

	private void UnitDetailPopupOpenAni()
	{
		Vector3 v3Temp = unitDetailPopup.transform.localScale;
		// Growth uses Time.deltaTime even though the method repeats every 0.1 s, so the speed
		// depends on frame rate. At 60 fps each tick adds about 0.17, reaching 1 in six ticks.
		v3Temp.y = v3Temp.y + Time.deltaTime * 10;
		if (v3Temp.y > 1f)
		{
			v3Temp.y = 1f;
			unitDetailPopup.transform.localScale = v3Temp;			
			CancelInvoke("UnitDetailPopupOpenAni");

			// The SameMachine text is always activated but stays flat unless the unit was a
			// duplicate. In that case it grows after 0.5 s with a click sound, and the save
			// snapshot is taken.
			unitDetailPopupText.SetActive(true);
			unitDetailPopupText.GetComponentInChildren<UnityEngine.UI.Text>().text = GameData.getTranslatedString(GameData.LocaleText.SameMachine);
			unitDetailPopupText.transform.localScale = new Vector3(1f, 0f, 1f);
			if (bIsIn == true)
			{
				InvokeRepeating("UnitDetailPopupTextOpenAni", 0.5f, 0.1f);
				Invoke("UnitDetailTextPopupOpen", 0.5f);
				GameData.Instance.GetComponent<SavedGames>().CreateNewSnapshot(false);
			}
		}
		else
		{
			unitDetailPopup.transform.localScale = v3Temp;
		}
	}

	private void UnitDetailTextPopupOpen()
	{
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
	}

	private void UnitDetailClose()
	{
		unitDetailPopup.SetActive(false);

		// Undoes StartSkill's move: Mechanic goes back under MainAni's "Mecanic" child at its
		// scene position and unit scale, hidden.
		Mechanic.transform.parent = MainAni.transform.FindChild("Mecanic").transform;
		Mechanic.transform.localPosition = new Vector3(0, 4.8f, 43.24f);
		Mechanic.transform.localScale = Vector3.one;
		Mechanic.SetActive(false);

		unitDetailPopup.GetComponent<StandardUI>().SecondaryObject.SetActive(false);

		GachaBox.SetActive(true);
		for (int i = 0; i < gachaDisableButtons.Length; i++)
		{
			if (gachaDisableButtons[i] != null)
			{
				gachaDisableButtons[i].SetActive(true);
			}
		}
		for (int i = 0; i < gachaDeActiveButtons.Length; i++)
		{
			if (gachaDeActiveButtons[i] == null)
				continue;

			BoxCollider tmpBoxCollider = gachaDeActiveButtons[i].GetComponent<BoxCollider>();
			if (tmpBoxCollider != null)
			{
				tmpBoxCollider.enabled = true;
			}
		}

		// 뽑기버튼 활성화
		BoxCollider[] boxColliders = uiRoot.GetComponentsInChildren<BoxCollider>();
		// Enables every collider under uiRoot, including any that were already off before the
		// pull.
		for (int i = 0; i < boxColliders.Length; i++)
		{
			boxColliders[i].enabled = true;
		}
		
		Invoke("EnableBackButton", 0f);

		// UI refreshing.
		mainScene.UpdateUI();
	}
}
