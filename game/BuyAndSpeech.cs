using UnityEngine;

/// <summary>
/// Slot purchase popup opened by a touched Shutter. It shows the shutter's price; on confirm it
/// pays in gold or diamonds and stores the slot under the key Shutter reads (IsIn_ + slot index).
/// Lobby slots 1 and 2 are open from the first launch, so shutter n opens lobby slot n + 2.
/// </summary>
public class BuyAndSpeech : MonoBehaviour
{
	public UISprite Icon;					// price currency image
	public UILabel lblPrice;				// price label

	private Shutter shutter;				// the shutter being bought

	/// <summary>
	/// Called by the touched shutter, which NGUI has just made the selected object. The unit list
	/// is hidden while the popup shows; MainScene.CloseBuyAndSpeech shows it again.
	/// </summary>
	public void OpenBuyAndSpeech()
	{
		shutter = UICamera.selectedObject.GetComponent<Shutter>();

		Icon.spriteName = shutter.strPriceType;
		lblPrice.text = shutter.nPrice.ToString();

		shutter.unitListPopup.gameObject.SetActive(false);
	}

	/// <summary>
	/// Confirm button. Too little money shows the notice and leaves the popup open.
	/// </summary>
	public void BuySlot()
	{
		MainScene mainScene = shutter.unitListPopup.mainScene;

		if (shutter.strPriceType.Equals("Gold"))
		{
			int nHaveGolds = PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS, 0);
			if (nHaveGolds < shutter.nPrice)
			{
				mainScene.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughGold));
				return;
			}
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, nHaveGolds - shutter.nPrice);
		}
		else
		{
			int nHaveDias = PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS, 0);
			if (nHaveDias < shutter.nPrice)
			{
				mainScene.ShowCommonText(GameData.getTranslatedString(GameData.LocaleText.NotEnoughDia));
				return;
			}
			PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, nHaveDias - shutter.nPrice);
		}

		PlayerPrefs.SetInt(GameData.SAVE_KEY_ISIN_ + shutter.strSlotIndex, 1);
		PlayerPrefs.SetInt(GameData.SAVE_KEY_ISIN_CHARACTER_ + (int.Parse(shutter.strSlotIndex) + 2), 1);
		shutter.gameObject.SetActive(false);

		mainScene.CloseBuyAndSpeech();
	}
}
