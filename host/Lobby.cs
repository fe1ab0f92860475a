/*
 * Builds the lobby's whole UI tree in code under a new "Lobby" root, hangs each piece on a
 * MainScene field, and returns that MainScene. Slots, popups and other panels are built and then
 * switched off, so the lobby opens with only the labels and main buttons showing. The order of
 * steps matters: the buy popup exists before the shutters that look it up, the main-button array
 * is taken only after every button is made, and the exit popup comes last because it refers to
 * three earlier popups.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The lobby (MainScene) with its slots and popups, built into the scene that holds it.</summary>
public static class Lobby
{
	public static MainScene Build()
	{
		GameObject root = new GameObject("Lobby");
		MainScene mainScene = root.AddComponent<MainScene>();
		mainScene.BackgroundMusic = Scenes.Clip("lobbyBGM");
		Transform t = root.transform;

		mainScene.fuelText = Scenes.Label(t, "Fuel");
		mainScene.goldText = Scenes.Label(t, "Gold");
		mainScene.diaText = Scenes.Label(t, "Diamonds");
		// The currency labels start empty; nothing here sets their text.
		mainScene.fuelConsumeText = Scenes.Label(t, "FuelConsume");
		mainScene.commonText = Scenes.Label(t, "CommonText");
		// CommonText goes on the label's own object, and coupon.commonText later points at that
		// same object.
		mainScene.commonText.gameObject.AddComponent<CommonText>();
		mainScene.commonText.gameObject.SetActive(false);

		// The main buttons: CloseUnitListPopup shows them again, the list and the options switch their colliders off.
		GameObject buttons = Scenes.Child(t, "Buttons");
		mainScene.buttons = buttons;
		Scenes.Button(buttons.transform, "ToBattle", mainScene, "ToBattle");
		GameObject goldGacha = Scenes.Button(buttons.transform, "GoldGacha", mainScene, "StartGachaAniGold");
		mainScene.goldGachaText = Scenes.Label(goldGacha.transform, "Title");
		mainScene.goldGachaPriceText = Scenes.Label(goldGacha.transform, "Price");
		GameObject diaGacha = Scenes.Button(buttons.transform, "DiaGacha", mainScene, "StartGachaAniDia");
		mainScene.cashGachaText = Scenes.Label(diaGacha.transform, "Title");
		mainScene.cashGachaPriceText = Scenes.Label(diaGacha.transform, "Price");
		Scenes.Button(buttons.transform, "Inventory", mainScene, "OpenInvent");
		Scenes.Button(buttons.transform, "Coupon", mainScene, "OpenCouponPopup");
		Scenes.Button(buttons.transform, "CashShop", mainScene, "OpenCashShop");
		Scenes.Button(buttons.transform, "Option", mainScene, "showOptionScreenR");
		mainScene.buttonGachaIn = Scenes.Button(buttons.transform, "GachaIn", mainScene, "GachaIn");
		mainScene.buttonGachaOut = Scenes.Button(buttons.transform, "GachaOut", mainScene, "GachaOut");
		// This snapshot holds the nine buttons made above (ToBattle to GachaOut). The unit list
		// and the option screen both get this array, so a button added under Buttons after this
		// line would be left out of it.
		GameObject[] mainButtons = new GameObject[buttons.transform.childCount];
		for (int i = 0; i < mainButtons.Length; i++)
			mainButtons[i] = buttons.transform.GetChild(i).gameObject;

		// The five equipped slots, in hierarchy order (Start collects them while the inventory is open).
		mainScene.invent = Scenes.Child(t, "Invent");
		// nSlot runs from 0 to 4, and Slot names the objects Slot1 to Slot5 in that order.
		for (int i = 0; i < 5; i++)
			Slot(mainScene.invent.transform, i);
		Scenes.Button(mainScene.invent.transform, "Close", mainScene, "CloseInvent");
		// The inventory is hidden only after its slots exist, so its components are all in place;
		// Hangar finds these slots with GetComponentsInChildren(true), which also returns inactive
		// children.
		mainScene.invent.SetActive(false);

		// BuyPopup must run before UnitList, because every shutter reads
		// mainScene.buyAndSpeech.GetComponent<BuyAndSpeech>(); with the order swapped, that field
		// would still be null.
		mainScene.buyAndSpeech = BuyPopup(t, mainScene);
		mainScene.unitListPopup = UnitList(t, mainScene, mainButtons);
		mainScene.unitPopup = DetailPopup(t, mainScene);

		// The wait label GameData shows while a cloud operation of the options screen runs (the code sets no text).
		UILabel lblWait = Scenes.Label(Scenes.Child(t, "WaitToast").transform, "WaitText");
		lblWait.text = "Please wait...";
		lblWait.gameObject.SetActive(false);
		// The controller sits on the WaitToast parent and holds the child label, so the label can
		// be shown and hidden on its own.
		lblWait.transform.parent.gameObject.AddComponent<WaitToastController>().lblWaitText = lblWait;

		mainScene.darkFilter = Scenes.Sprite(t, "DarkFilter").gameObject;
		mainScene.darkFilter.SetActive(false);

		// The draw animation: its clip calls Gacha.CreateGachaItem halfway.
		mainScene.gachaAni = Scenes.Child(t, "GachaAni");
		AnimationClip clip = new AnimationClip();
		clip.name = "Gacha";
		clip.length = 1f;
		// The event fires at 0.5 s of the 1 s clip. The Gacha component added two lines below, on
		// this same animated object, is the one that receives CreateGachaItem.
		clip.AddEvent(new AnimationEvent { functionName = "CreateGachaItem", time = 0.5f });
		mainScene.gachaAni.AddComponent<Animation>().AddClip(clip, clip.name);
		mainScene.gachaAni.AddComponent<Gacha>().mainScene = mainScene;
		mainScene.gachaAni.SetActive(false);

		// The input sits on the popup itself: a valid code hides the input's object, which closes the popup.
		mainScene.couponPopup = Scenes.Child(t, "CouponPopup");
		// UIInput sits on the popup object itself, next to CouponInput, so the code entry has no
		// separate child.
		mainScene.couponPopup.AddComponent<UIInput>();
		CouponInput coupon = mainScene.couponPopup.AddComponent<CouponInput>();
		coupon.titleText = Scenes.Label(mainScene.couponPopup.transform, "Title");
		coupon.commonText = mainScene.commonText.gameObject;
		coupon.mainScene = mainScene;
		Scenes.Button(mainScene.couponPopup.transform, "Ok", coupon, "getMessage");
		Scenes.Button(mainScene.couponPopup.transform, "Close", mainScene, "CloseCouponPopup");
		mainScene.couponPopup.SetActive(false);

		mainScene.cashShopPopup = Options.BuildCashShop(t);
		// Options builds the popup and this code adds its Close button, which calls
		// MainScene.CloseCashShop. The option screen below gets its close button the same way.
		Scenes.Button(mainScene.cashShopPopup.transform, "Close", mainScene, "CloseCashShop");
		mainScene.OptionScreenR = Options.BuildOptionScreen(t, mainButtons);
		Scenes.Button(mainScene.OptionScreenR.transform, "Close", mainScene, "closeOptionScreenR");

		mainScene.exitPopup = Scenes.Child(t, "ExitPopup");
		ExitPopup exit = mainScene.exitPopup.AddComponent<ExitPopup>();
		exit.lblText = Scenes.Label(mainScene.exitPopup.transform, "Text");
		// The exit popup is built last because otherPopups refers to the coupon, cash shop and buy
		// popups, and all three must already exist at this point.
		exit.otherPopups = new GameObject[] { mainScene.couponPopup, mainScene.cashShopPopup, mainScene.buyAndSpeech };
		Scenes.Button(mainScene.exitPopup.transform, "Yes", exit, "OnButtonPressYes");
		Scenes.Button(mainScene.exitPopup.transform, "No", exit, "OnButtonPressNo");
		Scenes.Button(mainScene.exitPopup.transform, "Company", exit, "OnClickComPanyButton");
		Scenes.Button(mainScene.exitPopup.transform, "Game", exit, "OnClickGameButton");
		Scenes.Button(mainScene.exitPopup.transform, "Share", exit, "OnClickShareButton");
		mainScene.exitPopup.SetActive(false);
		return mainScene;
	}

	/// <summary>One equipped slot: its button opens the unit list; Info holds the icon, level and five stars.</summary>
	static void Slot(Transform parent, int nSlot)
	{
		// The name is 1-based and slotNum is 0-based: nSlot 2 gives "Slot3" with slotNum 2.
		GameObject slotObj = Scenes.Child(parent, "Slot" + (nSlot + 1));
		MainScene_UnitSlot slot = slotObj.AddComponent<MainScene_UnitSlot>();
		Scenes.Bind(slotObj, slot, "OpenUnitListPopup");
		slot.slotNum = nSlot;
		slot.infoObj = Scenes.Child(slotObj.transform, "Info");
		slot.robot_icon = Scenes.Sprite(slot.infoObj.transform, "Icon");
		slot.levelText = Scenes.Label(slot.infoObj.transform, "Level");
		slot.stars = Stars(slot.infoObj.transform);
		// Info holds the icon, level and stars and starts hidden; the slot shows it once it has a
		// unit to display.
		slot.infoObj.SetActive(false);
	}

	static UISprite[] Stars(Transform parent)
	{
		// The slot Info and the list card both use this helper, so each gets five star sprites,
		// Star1 to Star5, all using the sprite "Star".
		UISprite[] stars = new UISprite[5];
		for (int i = 0; i < 5; i++)
		{
			stars[i] = Scenes.Sprite(parent, "Star" + (i + 1));
			stars[i].spriteName = "Star";
		}
		return stars;
	}

	/// <summary>The unit list: tabs, the template card, scroll bar, sort box, the shutters of lobby slots 3 to 5.</summary>
	static GameObject UnitList(Transform parent, MainScene mainScene, GameObject[] mainButtons)
	{
		GameObject popupObj = Scenes.Child(parent, "UnitListPopup");
		Transform t = popupObj.transform;
		UnitListPopup popup = popupObj.AddComponent<UnitListPopup>();
		popup.mainScene = mainScene;
		popup.deActiveButtons = mainButtons;

		GameObject tabs = Scenes.Child(t, "Tabs");
		string[] strTabs = { "Knight", "Tanker", "Healer", "Dealer" };
		GameObject[] tabObjs = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			tabObjs[i] = Scenes.Child(tabs.transform, strTabs[i]);
			// x = -300 + i * 200 puts the tabs at -300, -100, 100 and 300.
			tabObjs[i].transform.localPosition = new Vector3(-300 + i * 200, 0, 0);
			UITabButton tab = tabObjs[i].AddComponent<UITabButton>();
			// The cast gives tab i the enum value numbered i, so the order of strTabs must match
			// the order of UnitListPopup.UnitType.
			tab.buttonType = (UnitListPopup.UnitType)i;
			tab.listPopup = popup;
			Scenes.Bind(tabObjs[i], tab, "OnTabClick");
		}
		popup.tabKnight = tabObjs[0];
		popup.tabTanker = tabObjs[1];
		popup.tabHealer = tabObjs[2];
		popup.tabDealer = tabObjs[3];
		popup.tabHighLight = Scenes.Sprite(tabs.transform, "HighLight").gameObject;
		popup.tabHighLight.GetComponent<UISprite>().spriteName = "tab_on";

		// Only this one card is built here; UnitListPopup fills it and makes the other cards from
		// it.
		popup.firstUnit = Card(Scenes.Child(t, "List").transform, popup);
		popup.scrollBar = Scenes.Child(t, "ScrollBar").AddComponent<UIScrollBar>();

		GameObject sortBox = Scenes.Child(t, "SortBox");
		SortTypeComboBox combo = sortBox.AddComponent<SortTypeComboBox>();
		combo.listPopup = popup;
		combo.buttonClass = Scenes.Button(sortBox.transform, "Class", combo, "OnClickButtonClass");
		combo.buttonNewest = Scenes.Button(sortBox.transform, "Newest", combo, "OnClickButtonNewest");
		// Newest stays at the box's origin and Class sits 50 units above it.
		combo.buttonClass.transform.localPosition = new Vector3(0, 50, 0);
		combo.highLight = Scenes.Sprite(sortBox.transform, "HighLight").gameObject;
		// The sort box starts hidden. The sort button object holds a reference to it, and
		// OnSortButtonClick is bound to that button.
		sortBox.SetActive(false);
		GameObject sortButton = Scenes.Child(t, "SortButton");
		UnitListPopup_SortButton sort = sortButton.AddComponent<UnitListPopup_SortButton>();
		sort.sortBox = sortBox;
		Scenes.Bind(sortButton, sort, "OnSortButtonClick");

		GameObject shutters = Scenes.Child(t, "Shutters");
		// i runs from 1 to 3, so strSlotIndex is "1" to "3". BuyAndSpeech parses this string and
		// adds 2, so buying shutter 1 opens lobby slot 3, and shutter 3 opens slot 5.
		for (int i = 1; i <= 3; i++)
		{
			GameObject shutterObj = Scenes.Child(shutters.transform, "Shutter" + i);
			Shutter shutter = shutterObj.AddComponent<Shutter>();
			shutter.strSlotIndex = i.ToString();
			shutter.Icon = Scenes.Sprite(shutterObj.transform, "Icon");
			shutter.lblPrice = Scenes.Label(shutterObj.transform, "Price");
			shutter.unitListPopup = popup;
			shutter.buyAndSpeech = mainScene.buyAndSpeech.GetComponent<BuyAndSpeech>();
			Scenes.Bind(shutterObj, shutter, "OpenBuyAndSpeech");
		}

		Scenes.Button(t, "Close", mainScene, "CloseUnitListPopup");
		popupObj.SetActive(false);
		return popupObj;
	}

	/// <summary>The template card UnitListPopup fills and clones; the equip button is a direct child.</summary>
	static UnitListNode Card(Transform parent, UnitListPopup popup)
	{
		GameObject cardObj = Scenes.Child(parent, "UnitListNode");
		Transform t = cardObj.transform;
		UnitListNode card = cardObj.AddComponent<UnitListNode>();
		card.popup = popup;
		card.robot_icon = Scenes.Sprite(t, "Icon");
		card.classStars = Stars(t);
		card.nameText = Scenes.Label(t, "Name");
		card.levelText = Scenes.Label(t, "Level");
		card.hpText = Scenes.Label(t, "HP");
		card.hpText_Up = Scenes.Label(t, "HPUp");
		card.spText = Scenes.Label(t, "SP");
		card.defText = Scenes.Label(t, "DEF");
		card.defText_Up = Scenes.Label(t, "DEFUp");
		card.attackText = Scenes.Label(t, "ATK");
		card.attackText_Up = Scenes.Label(t, "ATKUp");
		card.aspdText = Scenes.Label(t, "ATS");
		card.rangeText = Scenes.Label(t, "ARG");

		UISprite sell = Scenes.Sprite(t, "Sell");
		Scenes.Bind(sell.gameObject, card, "SellUnit");
		card.sellPriceButton = sell.gameObject;
		card.sellPriceText = Scenes.Label(sell.transform, "Price");

		card.buttonEquip = Scenes.Child(t, "Equip");
		// The equip button is a direct child of the card, so any card made from this template gets
		// its own copy.
		EquipUnitButton equip = card.buttonEquip.AddComponent<EquipUnitButton>();
		equip.popup = popup;
		Scenes.Bind(card.buttonEquip, equip, "OnClickButton");
		card.buttonIsEquiped = Scenes.Sprite(t, "Equipped").gameObject;
		card.equipedOder = Scenes.Child(t, "Order");
		Scenes.Label(card.equipedOder.transform, "Text");
		return card;
	}

	static GameObject BuyPopup(Transform parent, MainScene mainScene)
	{
		GameObject popupObj = Scenes.Child(parent, "BuyAndSpeech");
		BuyAndSpeech buy = popupObj.AddComponent<BuyAndSpeech>();
		buy.Icon = Scenes.Sprite(popupObj.transform, "Icon");
		buy.lblPrice = Scenes.Label(popupObj.transform, "Price");
		Scenes.Button(popupObj.transform, "Buy", buy, "BuySlot");
		Scenes.Button(popupObj.transform, "Close", mainScene, "CloseBuyAndSpeech");
		popupObj.SetActive(false);
		return popupObj;
	}

	/// <summary>The draw result: name, skill, six value rows, and each unit (prefab copy) as a child named by its index.</summary>
	static UnitDetailPopup DetailPopup(Transform parent, MainScene mainScene)
	{
		GameObject popupObj = Scenes.Child(parent, "UnitDetailPopup");
		Transform t = popupObj.transform;
		UnitDetailPopup popup = popupObj.AddComponent<UnitDetailPopup>();
		popup.UnitName = Scenes.Child(t, "Name").AddComponent<Text>();
		popup.Skill = Scenes.Child(t, "Skill").AddComponent<Text>();
		// The row names here (ATS, ARG) differ from the ones in Hangar's popup (FireRate, Range);
		// each popup has its own set of nodes.
		string[] strValues = { "HP", "SP", "ATK", "DEF", "ATS", "ARG" };
		popup.valeuNodes = new UnitDetailValueNode[strValues.Length];
		for (int i = 0; i < strValues.Length; i++)
		{
			GameObject nodeObj = Scenes.Child(t, strValues[i]);
			UnitDetailValueNode node = nodeObj.AddComponent<UnitDetailValueNode>();
			node.value = Scenes.Child(nodeObj.transform, "Value").AddComponent<Text>();
			node.upArrow = Scenes.Child(nodeObj.transform, "UpArrow").AddComponent<Text>();
			node.upValue = Scenes.Child(nodeObj.transform, "UpValue").AddComponent<Text>();
			// The up arrow and up value start hidden, so each row first shows only its value.
			node.upArrow.gameObject.SetActive(false);
			node.upValue.gameObject.SetActive(false);
			popup.valeuNodes[i] = node;
		}
		Scenes.Button(t, "Close", mainScene, "CloseUnitDetailPopup");

		// There is one unit copy for every row of every unit-type sheet. Each copy loads from
		// "Unit/" plus the row's index, is parented under the popup, is named by that index so it
		// can be found by name, and starts inactive.
		foreach (string strType in Prefabs.UnitTypes)
		{
			foreach (XmlElement row in Scenes.Rows(strType))
			{
				string strIndex = row.GetAttribute("index");
				GameObject unit = Object.Instantiate(Resources.Load("Unit/" + strIndex) as GameObject, t);
				unit.name = strIndex;
				unit.SetActive(false);
			}
		}
		// The popup is switched off only after all its units are added, so it starts hidden with
		// all of them in place.
		popupObj.SetActive(false);
		return popup;
	}
}
