using UnityEngine;

/// <summary>
/// One language button in the language popup. lng is the locale code (the translation table's
/// column, as GameData.getDeviceLocale returns it); the child label holds the language's name.
/// </summary>
public class LeafLngSelected : MonoBehaviour
{
	public string lng;
	public GameObject selectedMark;	// shown while this is the current language

	/// <summary>
	/// NGUI sends OnClick: stores the language and refreshes the popup.
	/// </summary>
	void OnClick()
	{
		GameData.setLocale(lng);
		UILanguage.currentLanguage = lng;
		UILanguage.instance.UpdateUI();
	}

	public void UpdateDisplay()
	{
		selectedMark.SetActive(lng.Equals(UILanguage.currentLanguage));
	}
}
