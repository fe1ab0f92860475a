/*
 * Review prompt popup. Start fills its label with localized text, and either button hides it and
 * stores 1 under the review-confirmed key, which StageMap checks before showing the popup again.
 */
using UnityEngine;

public class ReviewPopup : MonoBehaviour {
	public UILabel text;
	// Use this for initialization
	void Start () {
		text.text = GameData.getTranslatedString(GameData.LocaleText.ReviewConfirm);
	}
	
	public void OnButtonClickYes()
	{
		Application.OpenURL ("market://details?id=com.dorrira.tank");
		PlayerPrefs.SetInt (GameData.SAVE_KEY_REVIEWCONFIRMED, 1);
		gameObject.SetActive (false);
	}
	
	public void OnButtonClickNo()
	{
		gameObject.SetActive (false);
		PlayerPrefs.SetInt (GameData.SAVE_KEY_REVIEWCONFIRMED, 1);
	}
}
