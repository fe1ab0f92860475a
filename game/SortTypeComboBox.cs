/*
 * Moves the highlight onto the clicked sort button and tells the unit list popup to sort that way,
 * which rebuilds its cards.
 */
using UnityEngine;

public class SortTypeComboBox : MonoBehaviour {
	public UnitListPopup listPopup;

	public GameObject buttonClass;
	public GameObject buttonNewest;

	public GameObject highLight;

	public void OnClickButtonClass() {
		highLight.transform.localPosition = buttonClass.transform.localPosition;
		listPopup.OnSelectSortType(UnitListPopup.SortType.Class);
	}

	public void OnClickButtonNewest() {
		highLight.transform.localPosition = buttonNewest.transform.localPosition;
		listPopup.OnSelectSortType(UnitListPopup.SortType.Newest);
	}
	
}
