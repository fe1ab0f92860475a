using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The options screen (OptionScreenR with UIOption) and the cash shop, shared by the menu scenes.
/// The caller adds each popup's close button, bound to its scene's close method (UIOption has none).
/// </summary>
public static class Options
{
	public const string LeaderBoardId = "LEADERBOARD_ID";

	/// <summary>deActiveObjects: the background buttons whose colliders are switched off while it is open.</summary>
	public static GameObject BuildOptionScreen(Transform parent, GameObject[] deActiveObjects)
	{
		GameObject screen = Scenes.Child(parent, "OptionScreenR");
		Transform t = screen.transform;
		UIOption option = screen.AddComponent<UIOption>();
		option.deActiveObjects = deActiveObjects;

		Toggle(t, "BGM", "OnClickMusic");
		Toggle(t, "SFX", "OnClickSound");
		Toggle(t, "VIBRATE", "OnClickVibration");
		Scenes.Label(t, "Version").gameObject.AddComponent<UIOption_version>();

		GameObject language = Button(t, "LanguageButton", option, "OpenUILanguage");
		option.languageButtonText = Scenes.Label(language.transform, "Text");

		option.SaveButtonShadow = Shadow(Button(t, "CloudSave", option, "CloudSaveConfirm"));
		// CloudLoad is private; NGUI's EventDelegate reaches any instance method by name.
		option.LoadButtonShadow = Shadow(Button(t, "CloudLoad", option, "CloudLoad"));
		Button(t, "ComingSoon", option, "ShowSaveCommingSoonText");
		option.userID = Scenes.Label(t, "PlayerId");

		GameObject archive = Sprite(t, "Achievements", "btn_achievements");
		Scenes.Bind(archive, archive.AddComponent<ButtonArchive>(), "viewArchive");
		GameObject rank = Sprite(t, "Leaderboard", "btn_leaderboard");
		ButtonRank buttonRank = rank.AddComponent<ButtonRank>();
		buttonRank.strLeaderBoardId = LeaderBoardId;
		Scenes.Bind(rank, buttonRank, "ViewRank");

		option.menuText = Scenes.Label(t, "MenuText");
		option.menuText.gameObject.SetActive(false);
		option.languagePopup = LanguagePopup(t);

		screen.SetActive(false);
		return screen;
	}

	/// <summary>One buy button per diamond pack (CashShopItem with the pack's SKU), hidden until the scene opens it.</summary>
	public static GameObject BuildCashShop(Transform parent)
	{
		GameObject shop = Scenes.Child(parent, "CashShopPopup");
		Pack(shop.transform, "Pack20", CyvotorBilling.INAPP_CASH_4900_DIA_20, "20", "4,900");
		Pack(shop.transform, "Pack44", CyvotorBilling.INAPP_CASH_9900_DIA_44, "44", "9,900");
		Pack(shop.transform, "Pack255", CyvotorBilling.INAPP_CASH_49000_DIA_255, "255", "49,000");
		shop.SetActive(false);
		return shop;
	}

	static void Pack(Transform parent, string strName, string strSKU, string strDiamonds, string strPrice)
	{
		GameObject pack = Button(parent, strName, null, null);
		pack.AddComponent<CashShopItem>().strSKU = strSKU;
		Scenes.Label(pack.transform, "Diamonds").text = strDiamonds;
		Scenes.Label(pack.transform, "Price").text = strPrice;
	}

	/// <summary>A UIOption_Button of strType: the object takes the click, its children On and Off show the state.</summary>
	static void Toggle(Transform parent, string strType, string strMethod)
	{
		GameObject go = Scenes.Child(parent, strType);
		UIOption_Button toggle = go.AddComponent<UIOption_Button>();
		toggle.strType = strType;
		toggle.buttonOn = Sprite(go.transform, "On", "option_on");
		toggle.buttonOff = Sprite(go.transform, "Off", "option_off");
		Scenes.Bind(go, toggle, strMethod);
	}

	/// <summary>Each language's own name, by the translation sheet's column code (CS and CT as GameData.getDeviceLocale
	/// returns them: CS for Simplified, CT for Traditional Chinese).</summary>
	static readonly Dictionary<string, string> LanguageNames = new Dictionary<string, string>
	{
		{ "EN", "English" }, { "KO", "한국어" }, { "JA", "日本語" }, { "CS", "简体中文" }, { "CT", "繁體中文" },
		{ "DE", "Deutsch" }, { "IT", "Italiano" }, { "ES", "Español" }, { "FR", "Français" }, { "ID", "Bahasa Indonesia" },
		{ "PT-BR", "Português (Brasil)" }, { "VI", "Tiếng Việt" }, { "TR", "Türkçe" }, { "TH", "ไทย" }, { "RU", "Русский" }
	};

	/// <summary>The popup (inactive) with a LeafLngSelected per language column of the translation sheet (as its rows
	/// that the game reads hold them).</summary>
	static GameObject LanguagePopup(Transform parent)
	{
		GameObject popup = Scenes.Child(parent, "LanguagePopup");
		UILanguage language = popup.AddComponent<UILanguage>();
		XmlAttributeCollection columns = Scenes.Rows("translation")[(int)GameData.LocaleText.Save].Attributes;
		language.languageButtons = new LeafLngSelected[columns.Count];
		for (int i = 0; i < columns.Count; i++)
		{
			string strCode = columns[i].Name;
			GameObject go = Button(popup.transform, strCode, null, null);
			LeafLngSelected leaf = go.AddComponent<LeafLngSelected>();
			leaf.lng = strCode;
			Scenes.Label(go.transform, "Name").text = LanguageNames[strCode];
			leaf.selectedMark = Sprite(go.transform, "Selected", "check");
			language.languageButtons[i] = leaf;
		}
		Button(popup.transform, "CloseButton", language, "TryExit");
		popup.SetActive(false);
		return popup;
	}

	/// <summary>A button that shows on the screen as a sprite named after it.</summary>
	static GameObject Button(Transform parent, string strName, MonoBehaviour target, string strMethod)
	{
		GameObject button = Scenes.Button(parent, strName, target, strMethod);
		button.AddComponent<UISprite>().spriteName = "btn_" + strName.ToLowerInvariant();
		return button;
	}

	static GameObject Shadow(GameObject button)
	{
		GameObject shadow = Sprite(button.transform, "Shadow", "btn_shadow");
		shadow.SetActive(false);
		return shadow;
	}

	static GameObject Sprite(Transform parent, string strName, string strSprite)
	{
		UISprite sprite = Scenes.Sprite(parent, strName);
		sprite.spriteName = strSprite;
		return sprite.gameObject;
	}
}
