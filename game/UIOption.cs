/*
 * Drives the option screen. It loads the language label at start and shows the player id on
 * enable. It also runs cloud save and load through SavedGames and GooglePlayConnection, and fades
 * a status message. SavedGames' process state acts as a shared busy flag. Update greys out save
 * and load by showing shadows while it is set, and each cloud action refuses to start while it is
 * set. When a connection is needed, a one-shot handler is hooked to the static connection result
 * event and unhooks itself first when called.
 */
using UnityEngine;

public class UIOption : MonoBehaviour {
	public GameObject[] deActiveObjects;

	public GameObject languagePopup;

	public UILabel userID;

	public UILabel menuText;
    public UILabel languageButtonText;

    public GameObject SaveButtonShadow;
	public GameObject LoadButtonShadow;

	// Use this for initialization
	void Start ()
	{
        // The language must be set before UpdateUI, which marks the button matching
        // currentLanguage.
        UILanguage.currentLanguage = GameData.getLocale();
        languagePopup.GetComponent<UILanguage>().UpdateUI();
    }

	// Update is called once per frame
	void Update ()
	{
		// Polled every frame, so the shadows follow the busy state with no events.
		if (GameData.Instance.GetComponent<SavedGames>().GetIsInProcessed() != SavedGames.ProcessState.Process_None)
		{
			if (SaveButtonShadow) {
				SaveButtonShadow.SetActive(true);
			}
			if (LoadButtonShadow) {
				LoadButtonShadow.SetActive(true);
			}
		}
		else
		{
			if (SaveButtonShadow)
			{
				SaveButtonShadow.SetActive(false);
			}
			if (LoadButtonShadow)
			{
				LoadButtonShadow.SetActive(false);
			}
		}
	}

	void OnEnable() {
		GooglePlayManager gpm = GooglePlayManager.Instance;
		
		// The id label is filled only when the manager, the label and a signed-in player all
		// exist; otherwise it keeps its text.
		if (gpm != null) {
			if (userID != null) {
				if (gpm.player != null) {
					userID.text = gpm.player.playerId;
				}
			}
		}
	}

	public void OpenUILanguage()
	{
		languagePopup.SetActive(true);
	}

	public void CloudSaveConfirm()
	{
		SavedGames savedGames = GameData.Instance.GetComponent<SavedGames>();
		if (savedGames.GetIsInProcessed() != SavedGames.ProcessState.Process_None)
		{
			return;
		}

		// Marked busy before any dialog or connection, so a second tap cannot start another save.
		savedGames.SetIsInProcessed(SavedGames.ProcessState.Process_Save);

		if (GooglePlayConnection.Instance.IsConnected)
		{
			AndroidDialog dialog = AndroidDialog.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.CloudSaveConfirm));
			dialog.ActionComplete += OnCloudSave;
		}
		else
		{
			// The handler is static-event based, so it removes itself on its first result to avoid
			// running twice.
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceivedCloudSave;
			GooglePlayConnection.Instance.Connect();
		}
	}

	void ActionConnectionResultReceivedCloudSave(GooglePlayConnectionResult result)
	{
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceivedCloudSave;

		if (result.IsSuccess)
		{
			AndroidDialog dialog = AndroidDialog.Create(GameData.getTranslatedString(GameData.LocaleText.Save), GameData.getTranslatedString(GameData.LocaleText.CloudSaveConfirm));
			dialog.ActionComplete += OnCloudSave;
		}
		// With the dialog shown the save stays busy until OnCloudSave clears it on answer.
		else
			GameData.Instance.GetComponent<SavedGames>().SetIsInProcessed(SavedGames.ProcessState.Process_None);
	}

	void OnCloudSave(AndroidDialogResult res)
	{
		SavedGames savedGames = GameData.Instance.GetComponent<SavedGames>();
		// Any answer ends the busy state; only YES creates a snapshot.
		savedGames.SetIsInProcessed(SavedGames.ProcessState.Process_None);

		if (res == AndroidDialogResult.YES)
		{
			savedGames.CreateNewSnapshot();
		}
	}

	void CloudLoad()
	{
		SavedGames savedGames = GameData.Instance.GetComponent<SavedGames>();
		if (savedGames.GetIsInProcessed() != SavedGames.ProcessState.Process_None)
		{
			return;
		}

		// When already connected, loading starts at once without setting the busy flag here.
		if (GooglePlayConnection.Instance.IsConnected)
		{
			savedGames.LoadSavedGames();
		}
		else
		{
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceivedCloudLoad;
			GooglePlayConnection.Instance.Connect();
			// Marks the load busy while the connection attempt runs.
			savedGames.SetIsInProcessed(SavedGames.ProcessState.Process_Load);
		}
	}

	void ActionConnectionResultReceivedCloudLoad(GooglePlayConnectionResult result)
	{
		SavedGames savedGames = GameData.Instance.GetComponent<SavedGames>();
		// Clears the busy flag before deciding, so both success and failure leave it clear.
		savedGames.SetIsInProcessed(SavedGames.ProcessState.Process_None);
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceivedCloudLoad;

		if (result.IsSuccess)
		{
			savedGames.LoadSavedGames();
		}
		else
		{
			savedGames.SetIsInProcessed(SavedGames.ProcessState.Process_None);
		}
	}

	public void ShowSaveCommingSoonText()
	{
		menuText.gameObject.SetActive(true);
		menuText.text = GameData.getTranslatedString(GameData.LocaleText.CommingSoonText);
		// A message still fading out is replaced by this one, opaque, with one fade.
		CancelInvoke("HideMenuTextRepeating");
		// Any fade already running is cancelled and alpha reset, so the message starts fully
		// opaque.
		menuText.alpha = 1.0f;
		// The fade starts after 0.5 s and removes 0.1 alpha every 0.1 s, so it finishes about one
		// second later.
		InvokeRepeating("HideMenuTextRepeating", 0.5f, 0.1f);
	}

	public void ShowOptionMenuText(string strText)
	{
		menuText.gameObject.SetActive(true);
		menuText.text = strText;
		CancelInvoke("HideMenuTextRepeating");
		menuText.alpha = 1.0f;
		InvokeRepeating("HideMenuTextRepeating", 0.5f, 0.1f);
	}

	public void HideMenuText(float fHideTime = 0.0f)
	{
		// Starts the same fade as the show methods, after fHideTime seconds, without resetting
		// alpha.
		InvokeRepeating("HideMenuTextRepeating", fHideTime, 0.1f);
	}

	void HideMenuTextRepeating()
	{
		menuText.alpha -= 0.1f;
		if (menuText.alpha <= 0.0f)
		{
			// Alpha is put back to 1 once hidden, so the next message starts visible.
			menuText.alpha = 1.0f;
			menuText.gameObject.SetActive(false);
			CancelInvoke("HideMenuTextRepeating");
		}
	}
}
