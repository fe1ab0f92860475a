/*
 * Shows the player's owned units of one type as a row of cards and lets the player sell, equip and
 * unequip them, with all state kept in PlayerPrefs. Owned units sit in keys SAVE_KEY_HAVEUNIT+1 up
 * to the stored count, and each holds a robot ID whose text before the first underscore,
 * lowercased, names its type. Five equip slot keys hold the robot IDs of equipped units. Selling,
 * equipping, unequipping, re-sorting and enabling all end in UpdateList, which destroys the old
 * cards and rebuilds them from PlayerPrefs and AutoXmlParser attributes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

public class UnitListPopup : MonoBehaviour {

	/// <summary>
	/// These values are compared against the lowercased type prefix of each robot ID.
	/// </summary>
	public const string UnitType_Knight = "knight" ;
	public const string UnitType_Tanker = "tanker" ;
	public const string UnitType_Healer = "healer" ;
	public const string UnitType_Dealer = "dealer" ;

	public UIScrollBar scrollBar ;
	/// <summary>
	/// Holds the cards built by the last UpdateList. firstUnit is the template, and it is reused as
	/// the first card.
	/// </summary>
	public List<UnitListNode> unitList = new List<UnitListNode>() ;
	public MainScene mainScene ;
	public UnitListNode firstUnit ;

	public UnitType unitType;

	/// <summary>
	/// Must equal one of the UnitType_ constants for any card to show.
	/// </summary>
	public string strSelectedUnitType = "knight" ;
	public SortType selectedSortType = SortType.Newest ;

	public GameObject tabKnight ;
	public GameObject tabTanker ;
	public GameObject tabHealer ;
	public GameObject tabDealer ;

	public GameObject tabHighLight ;

	public GameObject[] deActiveButtons ;

	/// <summary>
	/// Zero-based equip slot that EquipUnit writes to; its PlayerPrefs key uses this number plus 1.
	/// It also indexes the five order labels, so it must be 0 to 4.
	/// </summary>
	public int nFocusedSlotNum = 0 ;


	public enum UnitType {
		Knight,
		Tanker,
		Healer,
		Dealer,
	}

	public enum SortType{
		Class, // 등급순
		Newest, // 최신순

	}

	public bool SellUnit(string strID, UnitListNode unitNode) {
		// Strips every non-digit from the card's price label, so "1500G" becomes "1500". A label
		// with no digits leaves an empty string, and int.Parse then throws.
		string strPrice = Regex.Replace(unitNode.sellPriceText.text, @"\D", string.Empty);

		int sellPrice = int.Parse(strPrice);
		int nUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 0) ;

		// Selling is refused when the player owns one unit or none, so the last unit cannot be
		// sold.
		if(nUnitCount <= 1) {
			return false ;
		}

		bool bIsEquiped = false ;

		List<string> equipedUnitList = new List<string> () ;
		int equipedUnitCount = 5 ;
		// strID is a slot key; the robot ID stored under it is what gets compared with the equip
		// slots.
		string strEquipedUnitID = PlayerPrefs.GetString(strID) ;
		// 장착한 로봇인지 체크
		for(int i = 0; i < equipedUnitCount; i++) {
			string strEuipedUnitID_I =  PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i+1), string.Empty) ;
			// A match in any of the five slots marks the unit as equipped, and an equipped unit
			// cannot be sold.
			if(strEuipedUnitID_I.Equals(strEquipedUnitID)) {
				bIsEquiped = true ;
			}
		}

		// 장착한 로봇이면 삭제할 수 없다.
		if(bIsEquiped) {
			return false ;
		}else {
			List<string> remainUnitID = new List<string> () ;
			
			// 보유한 로봇ID들 옮기는 코드 진행
			PlayerPrefs.SetString(strID, string.Empty) ;
			// Compacts the owned list around the sold slot. With 4 owned and slot 2 sold, the
			// values of slots 1, 3 and 4 are rewritten into slots 1 to 3 and the count becomes 3.
			// The old slot 4 key keeps its value but lies past the count that UpdateList reads.
			for(int i = 0; i < nUnitCount; i++) {
				if(!strID.Equals(GameData.SAVE_KEY_HAVEUNIT  + (i+1))) {
					string strElement = PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT  + (i+1), string.Empty) ;
					remainUnitID.Add(strElement) ;
				}
			}

			for (int i = 0; i < remainUnitID.Count; i++) {
				PlayerPrefs.SetString(GameData.SAVE_KEY_HAVEUNIT  + (i+1), remainUnitID[i]) ;
			}

			PlayerPrefs.SetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, remainUnitID.Count)  ;


			// The parsed price from the card label is added to the saved gold.
			int currentGold = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0) ;
			currentGold += sellPrice ;
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, currentGold);
			UpdateList() ;
			return true ;
		}
	}

	/// <summary>
	/// Writes the unit's robot ID into the focused equip slot, replacing whatever was there, and
	/// marks the card at once before the rebuild.
	/// </summary>
	public bool EquipUnit(string strID, UnitListNode unitNode) {
		// 장착 UI에 로봇을 장착하는 것 뿐이다.
		PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + (nFocusedSlotNum + 1), PlayerPrefs.GetString(strID)) ;
		string[] strEquipString = {"1st", "2nd", "3rd", "4th", "5th"} ;
		unitNode.equipedOder.SetActive(true) ;
		unitNode.equipedOder.GetComponentInChildren<UILabel>().text = strEquipString[nFocusedSlotNum] ;
		unitNode.buttonIsEquiped.SetActive(true) ;

		int equipCount = 0 ;
		// The equip count is recounted from all five slots rather than incremented, so overwriting
		// a filled slot does not inflate it.
		for(int j = 0; j < 5; j++) {
			string strUnitID = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (j+1), string.Empty) ;
			if(strUnitID.Length <= 0) {
				continue ;
			}
			// (2) 로비의 UI에 장착된 개수 표시
			equipCount ++ ;
		}
		PlayerPrefs.SetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, equipCount) ;
		UpdateList() ;


		return true ;
	}

	/// <summary>
	/// Rebuilds the cards every time the popup is shown.
	/// </summary>
	void OnEnable () {
		UpdateList () ;
	}

	/// <summary>
	/// Clears every equip slot holding this unit's robot ID and logs the slots before and after. It
	/// then recounts the filled slots and rebuilds the cards.
	/// </summary>
	public bool UnEquipUnit(string strID, UnitListNode unitNode) {
		// 장착해제 UI에 로봇을 장착 해제하는 것 뿐이다.
		Debug.Log("UnEquipUnit 177 strID=" + strID) ;
		Debug.Log("UnEquipUnit 177 PlayerPrefs.GetString(strID)=" + PlayerPrefs.GetString(strID)) ;
		string log = "EquipedUnits=" ;
		for(int j = 0; j < 5; j++) {
			string strUnitID = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (j+1), string.Empty) ;
			if(strUnitID.Length > 0) {
				log += strUnitID ;
			}else {
				log += "null" ;
			}
			if(j < 4) {
				log +=  "," ;
			}
		}
		Debug.Log("UnEquipUnit 187 " + log) ;
		
		for(int i = 0; i < 5; i++) {
			string strEquippedUnit = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), string.Empty) ;
			if(strEquippedUnit.Equals(PlayerPrefs.GetString(strID))) {
				// 장착할 수 있는 개수의 UI 칸들에 loop 돌면서,
				// 해제한 로봇 ID 가 이미 장착된 71 테이블들을 돌면서 발견한 경우
				PlayerPrefs.SetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i + 1), string.Empty) ;
			}
		}
		
		log = "EquipedUnits=" ;
		for(int j = 0; j < 5; j++) {
			string strUnitID = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (j+1), string.Empty) ;
			if(strUnitID.Length > 0) {
				log += strUnitID ;
			}else {
				log += "null" ;
			}
			if(j < 4) {
				log +=  "," ;
			}
		}
		Debug.Log("UnEquipUnit 210 " + log) ;
		// 총 장착된 개수 수정
		int equipCount = 0 ;
		for(int j = 0; j < 5; j++) {
			string strUnitID = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (j+1), string.Empty) ;
			if(strUnitID.Length <= 0) {
				continue ;
			}
			// (2) 로비의 UI에 장착된 개수 표시
			equipCount ++ ;
		}
		PlayerPrefs.SetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, equipCount) ;
		Debug.Log("UnEquipUnit 223 EQUIPEDUNITCOUNT=" + equipCount) ;
		UpdateList() ;
		return true ;
	}

	// Sort Type을 갱신해 줘야만 한다.
	public void OnSelectSortType(SortType selType) {
		selectedSortType = selType ;
		UpdateList() ;

	}
	/// <summary>
	/// Only sets the type and moves the tab highlight; the caller must call UpdateList to show the
	/// new tab.
	/// </summary>
	public void OnSelectTAb(UnitType type) {
		switch(type) {
		case UnitType.Knight :
			strSelectedUnitType = UnitType_Knight ;
			tabHighLight.transform.localPosition = tabKnight.transform.localPosition ;
			break;
		case UnitType.Tanker :
			strSelectedUnitType = UnitType_Tanker ;
			tabHighLight.transform.localPosition = tabTanker.transform.localPosition ;
			break;
		case UnitType.Healer :
			strSelectedUnitType = UnitType_Healer ;
			tabHighLight.transform.localPosition = tabHealer.transform.localPosition ;
			break;
		case UnitType.Dealer :
			strSelectedUnitType = UnitType_Dealer ;
			tabHighLight.transform.localPosition = tabDealer.transform.localPosition ;
			break;
		}
	}

	public void UpdateList() {
		// The scroll bar stays hidden while cards are rebuilt and is shown again at the end.
		scrollBar.gameObject.SetActive(false) ;
		firstUnit.gameObject.SetActive(true) ;

		// Destroys every card except the template. Unity's Destroy takes effect at the end of the
		// frame.
		foreach(UnitListNode element in unitList) {
			if(element != firstUnit) {
				Destroy(element.gameObject) ;
			}
		}

		unitList.Clear() ;
		int nEquipCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_EQUIPEDUNITCOUNT, 0) ;
		string[] strEquipUnitID = new string[5] ;
		for(int i = 0; i < 5; i++) {
			strEquipUnitID[i] = PlayerPrefs.GetString(GameData.SAVE_KEY_EQUIPEDUNIT + (i+1), string.Empty) ;
		}

		// HaveUnit 데이터 수 만큼 돌아야 한다
		int nHaveUnitCount = PlayerPrefs.GetInt(GameData.SAVE_KEY_HAVEUNITCOUNT, 0) ;
		string[] strEquipString = {"1st", "2nd", "3rd", "4th", "5th"} ;
		// The owned indexes in the selected order: Newest shows the last owned first, Class the highest grade first.
		List<int> order = new List<int>() ;
		// Starts in newest-first order, from the last owned index down. With 3 owned units the
		// order is [2, 1, 0].
		for(int i = nHaveUnitCount - 1; i >= 0; i--) {
			order.Add(i) ;
		}
		if(selectedSortType == SortType.Class) {
			// Class order puts the higher grade first and breaks ties by the higher index. With
			// grades 3, 5, 3 at indexes 0, 1, 2, the order becomes [1, 2, 0]. Grade reads
			// PlayerPrefs and the parser on every comparison.
			order.Sort((a, b) => Grade(a) != Grade(b) ? Grade(b) - Grade(a) : b - a) ;
		}
		foreach(int i in order) {
			string strRobotID = PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + (i+1), string.Empty) ;

			// 최초는 그대로 사용하고 나머지는 모두 복재된 버튼에 추가 쌓기
			// 복재 후에  position을 크기만큼 옮기기
			if(strRobotID.Length <= 0) {
				continue ;
			}

			char[] divChar = {'_'} ;
			// The unit type is the part before the first underscore, lowercased on the next line.
			string[] strRobot = strRobotID.Split(divChar) ;

			// 로봇 종류 체크
			string type = strRobot[0].ToLower() ;
			if(!type.Equals(strSelectedUnitType)) {
				continue ;
			}

			UnitListNode element ;
			// The first card shown reuses the template; every other match is a clone placed 380
			// units right of the previous card.
			if(unitList.Count > 0) {
				GameObject cloneObj = GameObject.Instantiate(firstUnit.gameObject) ;
				element = cloneObj.GetComponent<UnitListNode>() ;
			
				element.transform.parent = firstUnit.transform.parent ;
				// Each clone shifts by 380 per card already placed, so the third card sits 760 to
				// the right of the template.
				element.transform.localPosition = this.firstUnit.transform.localPosition + Vector3.right * unitList.Count * 380.0f ; 
				element.transform.localRotation = this.firstUnit.transform.localRotation ;
				element.transform.localScale = this.firstUnit.transform.localScale ;
				// Clones are named after their owned slot number, not their position in the row.
				element.gameObject.name = "UnitListNode" + (i+1) ; 
			}else {
				element = firstUnit ;
			}

			// 로봇 아이콘 이미지 변경
			element.robot_icon.spriteName = AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "icon") ;
			// 별 개수 표시

			for(int j = 0; j < element.classStars.Length; j++) {
				// Hides every star and then shows as many as the grade. A grade above the number
				// of star sprites throws an index error.
				element.classStars[j].gameObject.SetActive(false) ;
			}
			int star = int.Parse(AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "grade")) ;
			for(int j = 0; j <= star- 1; j++) {
				element.classStars[j].gameObject.SetActive(true) ;
			}
			// The saved level is stored per robot ID and starts at 0; the label shows it plus 1.
			int nLevel = PlayerPrefs.GetInt(GameData.SAVE_KEY_UNITLEVEL_ + strRobotID, 0) ;
			// 로봇 이름 표시
			element.nameText.text = AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "iname") ; 


			// 로봇 속성 표시
			element.hpText.text = "HP:" + AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "totalhp");
			// The HP bonus is +10 per level for tankers and +1 per level for dealers and healers;
			// knights get none. A tanker at level 3 shows "(+30)".
			if(type.Equals(UnitType_Tanker) && nLevel > 0) {
				element.hpText_Up.gameObject.SetActive(true);
				element.hpText_Up.text = "(+" + (nLevel * 10).ToString() + ")";
			}else if(type.Equals(UnitType_Dealer) && nLevel > 0) {
				element.hpText_Up.gameObject.SetActive(true);
				element.hpText_Up.text = "(+" + (nLevel).ToString() + ")";
			}else if(type.Equals(UnitType_Healer) && nLevel > 0) {
				element.hpText_Up.gameObject.SetActive(true);
				element.hpText_Up.text = "(+" + (nLevel).ToString() + ")";
			}else {
				element.hpText_Up.gameObject.SetActive(false);
			}
			element.spText.text = "SP:" + AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "totalsp") ;

			element.defText.text = "DEF:" + AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "defense") ;
			// Only tankers show a DEF bonus, +1 per level.
			if(type.Equals(UnitType_Tanker) && nLevel > 0) {
				element.defText_Up.gameObject.SetActive(true);
				element.defText_Up.text = "(+" + (nLevel).ToString() + ")";
			}else {
				element.defText_Up.gameObject.SetActive(false);
			}
			element.attackText.text = "ATK:" + AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "damage") ;
			// The ATK bonus is +2 per level for knights and +1 per level for dealers and healers.
			// A knight at level 4 shows "(+8)".
			if(type.Equals(UnitType_Knight) && nLevel > 0) {
				element.attackText_Up.gameObject.SetActive(true);
				element.attackText_Up.text = "(+" + (nLevel * 2).ToString() + ")";
				
			}else if(type.Equals(UnitType_Dealer) && nLevel > 0) {
				element.attackText_Up.gameObject.SetActive(true);
				element.attackText_Up.text = "(+" + (nLevel).ToString() + ")";
				
			}else if(type.Equals(UnitType_Healer) && nLevel > 0) {
				element.attackText_Up.gameObject.SetActive(true);
				element.attackText_Up.text = "(+" + (nLevel).ToString() + ")";
				
			}else {
				element.attackText_Up.gameObject.SetActive(false);
			}
			// Fire rate is parsed with the invariant culture so a decimal point reads the same in
			// every locale, then multiplied by 100: "0.5" shows "ATS:50".
			element.aspdText.text = "ATS:" + ( float.Parse(AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "firerate"), CultureInfo.InvariantCulture) * 100.0f) ;
			element.rangeText.text = "ARG:" + AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "attackrange")  ;
			// ABILITY 표시
			string skillIndex = AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "skillindex") ;
			// The ability text is looked up in the current locale's column first, then
			// "enreference", then "engreference", stopping at the first non-empty result.
			string strAbilityInfo = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillIndex, GameData.getLocale().ToLower() +  "reference") ;

			if(strAbilityInfo.Length <= 0) {
				strAbilityInfo = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillIndex, "enreference") ;
			}
			if(strAbilityInfo.Length <= 0) {
				strAbilityInfo = AutoXmlParser.Instance.getAttributeFind("skill", "index", skillIndex, "engreference") ;
			}
			// The ability text is appended below the unit name in the same label.
			element.nameText.text = "" + element.nameText.text + " \nAbility : " + strAbilityInfo ;

			element.levelText.text = "LV." + (nLevel + 1).ToString() ;

			int sellprice = int.Parse(AutoXmlParser.Instance.getAttributeFind(type, "index", strRobotID, "sellprice")) ;
			// The slot key is stored on the card so its buttons can pass it to SellUnit and the
			// equip calls.
			element.strHaveUnitSlot = GameData.SAVE_KEY_HAVEUNIT  + (i+1) ;
		


			bool isEquiped = false ;
			int equipedOrder = 0 ;
			// Searches the cached equip slots for this unit's robot ID; if several slots match,
			// the last one sets the order label.
			for(int j = 0; j < 5; j++) {
				string strEquip = strEquipUnitID[j];
				if(strEquip.Length > 0) {
					if(strEquip.Equals(PlayerPrefs.GetString(element.strHaveUnitSlot))) {
						isEquiped = true ;
						equipedOrder = j ;
					}	

				}
			}


			// An equipped card shows its slot label, switches its button to unequip, and dims the
			// sell button and disables its collider so it cannot be clicked. The price label is
			// left as it was.
			if(isEquiped) {
				element.equipedOder.SetActive(true) ;
				element.equipedOder.GetComponentInChildren<UILabel>().text = strEquipString[equipedOrder] ;
				element.buttonIsEquiped.SetActive(true) ;
				element.buttonEquip.GetComponent<EquipUnitButton>().selEquipType = EquipUnitButton.ButtonEquipType.UnEquip ;
				element.sellPriceButton.GetComponent<UISprite>().alpha = 0.5f ;
				element.sellPriceButton.GetComponent<BoxCollider>().enabled = false;

				UILabel[] priceButtonLabels = element.sellPriceButton.GetComponentsInChildren<UILabel>() ;
				for(int j = 0; j < priceButtonLabels.Length; j++) {
					priceButtonLabels[j].alpha = 0.5f ;
				}
			}else {
				// An unequipped card shows an empty order label and a clickable sell button priced
				// like "1500G", which SellUnit parses back to 1500.
				element.equipedOder.SetActive(true) ;
				element.buttonIsEquiped.SetActive(false) ;
				element.equipedOder.GetComponentInChildren<UILabel>().text = string.Empty ;
				element.buttonEquip.GetComponent<EquipUnitButton>().selEquipType = EquipUnitButton.ButtonEquipType.Equip ;
				element.sellPriceButton.GetComponent<UISprite>().alpha = 1.0f ;
				element.sellPriceButton.GetComponent<BoxCollider>().enabled = true;
				element.sellPriceText.text = "" + sellprice + "G" ;
				UILabel[] priceButtonLabels = element.sellPriceButton.GetComponentsInChildren<UILabel>() ;
				for(int j = 0; j < priceButtonLabels.Length; j++) {
					priceButtonLabels[j].alpha = 1.0f ;
				}
			}

			unitList.Add(element) ;

		}
		if(unitList.Count > 0) {
			bool hasFirstUnitInList = false ;
			foreach(UnitListNode element in unitList) {
				if(element == firstUnit) {
					hasFirstUnitInList = true ;
				}
			}
			if(!hasFirstUnitInList) {
				Destroy(firstUnit.gameObject) ;
				firstUnit = unitList[0] ;
			}

			scrollBar.gameObject.SetActive(true) ;
		}else {
			firstUnit.gameObject.SetActive(false) ;
			scrollBar.gameObject.SetActive(true) ;
			scrollBar.value = 0.0f ;
		}
	}

	/// <summary>
	/// Returns the grade of an owned slot for sorting, or 0 for an empty slot.
	/// </summary>
	int Grade(int nOwned) {
		string strRobotID = PlayerPrefs.GetString(GameData.SAVE_KEY_HAVEUNIT + (nOwned+1), string.Empty) ;
		if(strRobotID.Length <= 0) {
			return 0 ;
		}
		return int.Parse(AutoXmlParser.Instance.getAttributeFind(strRobotID.Split('_')[0].ToLower(), "index", strRobotID, "grade")) ;
	}

	/// <summary>
	/// Disables the colliders of the listed buttons so they ignore clicks. Null entries and buttons
	/// without a BoxCollider are skipped.
	/// </summary>
	public void DeActiveButtonsOff() {
		for(int i = 0; i < deActiveButtons.Length; i++) {
			if(deActiveButtons[i]) {
				BoxCollider tempCol = deActiveButtons[i].GetComponent<BoxCollider>() ;
				if(tempCol != null) {
					tempCol.enabled = false ;
				
				}
			}
		}
	}

	/// <summary>
	/// Re-enables the same colliders that DeActiveButtonsOff disables.
	/// </summary>
	public void DeActiveButtonsOn() {
		for(int i = 0; i < deActiveButtons.Length; i++) {
			if(deActiveButtons[i]) {
				BoxCollider tempCol = deActiveButtons[i].GetComponent<BoxCollider>() ;
				if(tempCol != null) {
					tempCol.enabled = true ;
					
				}
			}
		}
	}
}
