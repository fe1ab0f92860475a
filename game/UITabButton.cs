/*
 * Switches the unit list popup to this button's unit type, rebuilds the cards and rewinds the
 * scroll bar.
 */
using UnityEngine;

public class UITabButton : MonoBehaviour {
	public UnitListPopup.UnitType buttonType;
	public UnitListPopup listPopup;

	void OnTabClick() {
		listPopup.OnSelectTAb(buttonType) ;
		listPopup.UpdateList() ;
		
		// ScrollBar의 기본값을 초기화 한다.
		listPopup.GetComponentInChildren<UIScrollBar>().value = 0.0f;
	}
}
