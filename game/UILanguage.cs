using UnityEngine;

/// <summary>
/// Language picker popup; the last started instance is kept in the static field.
/// </summary>
public class UILanguage : MonoBehaviour {

    public static UILanguage instance;

    public static string currentLanguage = string.Empty;

    public LeafLngSelected[] languageButtons;

    void Start()
    {

        instance = this;
    }
	// Update is called once per frame
	void Update () {
	
	}

    public void TryExit()
    {
        this.gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
        // The button whose language matches the current one copies its label text onto the options
        // screen's language button.
        for (int i = 0; i < languageButtons.Length; i++)
        {
            if (languageButtons[i].lng.Equals(UILanguage.currentLanguage))
            {
                // Assumes an options screen sits under the same parent as this popup.
                UIOption uiOption = this.transform.parent.GetComponentInChildren<UIOption>();
                // The popup is still hidden when UIOption.Start calls this, so inactive labels count.
                UILabel label = languageButtons[i].GetComponentInChildren<UILabel>(true);
                uiOption.languageButtonText.text = label.text;
            }
            languageButtons[i].UpdateDisplay();
        }
    }
}
