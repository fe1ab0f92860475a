using UnityEngine;

//게임 나가기 팝업용
public class ExitPopup : MonoBehaviour
{
	public UILabel lblText= null;

	public GameObject[] otherPopups = null;

	private void OnEnable()
	{
		lblText.text = GameData.getTranslatedString(GameData.LocaleText.ExitGame);

		//다른팝업들은 우선 닫자.
		for(int i = 0 ; i < otherPopups.Length ; i++)
		{
			otherPopups[i].SetActive(false);
		}
	}

	public void OnButtonPressYes()
	{
		#if UNITY_ANDROID
		Application.Quit();
		#endif
	}

	public void OnButtonPressNo()
	{
		gameObject.SetActive(false);
	}

    public void OnClickComPanyButton()
    {
        Application.OpenURL("http://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void OnClickGameButton()
    {
        Application.OpenURL("market://details?id=com.belmeria.CivilizationWars");
    }

    public void OnClickShareButton()
    {
        AndroidSocialGate.StartShareIntent("Civilization Wars", "Civilization Wars Invite\nhttps://play.google.com/store/apps/details?id=com.belmeria.CivilizationWars", string.Empty);
    }
}
