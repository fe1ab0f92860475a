/*
 * Holds the widgets of one unit card. UnitListPopup.UpdateList fills these fields, clones this
 * component for every card after the first, and calls back into the popup to sell.
 */
using UnityEngine;

public class UnitListNode : MonoBehaviour {
	public UISprite robot_icon ;
	public UISprite[] classStars ;
	public UILabel nameText ;

	public UILabel hpText ;
	public UILabel hpText_Up ;
	public UILabel spText ;
	public UILabel spText_Up ;

	public UILabel defText ;
	public UILabel defText_Up ;

	public UILabel attackText ;
	public UILabel attackText_Up ;

	public UILabel aspdText ;
	public UILabel aspdText_Up ;

	public UILabel rangeText ;
	public UILabel rangeText_Up ;

	public GameObject sellPriceButton ;
	public UILabel sellPriceText ;

	public GameObject buttonEquip ;
	public GameObject buttonIsEquiped ;

	public GameObject equipedOder ;

	public UnitListPopup popup ;

	public UILabel levelText ;

	/// <summary>
	/// PlayerPrefs key of the owned-unit slot this card shows. UpdateList sets it, and SellUnit
	/// passes it to the popup.
	/// </summary>
	public string strHaveUnitSlot ;
	// Use this for initialization
	void Start () {
		// Resets the equip button's scale to one when the card starts.
		buttonEquip.transform.localScale = Vector3.one ;
	}

	// Update is called once per frame
	void Update () {
	
	}


	public void SellUnit() {
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip) ;
		popup.SellUnit(strHaveUnitSlot, this) ;
	}
}
