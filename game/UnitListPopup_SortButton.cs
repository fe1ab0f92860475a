/*
 * Opens the sort box when the sort button is clicked.
 */
using UnityEngine;

public class UnitListPopup_SortButton : MonoBehaviour {
	UnitListPopup unitListPopup;
	public GameObject sortBox ;

	public void OnSortButtonClick() {
		sortBox.SetActive(true) ;
	}
}
