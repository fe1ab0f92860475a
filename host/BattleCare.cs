using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The squad-care part of every stage scene: the unit select button and its panel of slots (UIManager.UnitSelectionR,
/// UnitUISlot), the unit option panel with the sell and upgrade buttons and the shop list (UnitOptionR), the units the
/// shop lists, and the camera's shake animation (GameManager.CameraShake plays the camera's default clip).
/// </summary>
public static class BattleCare
{
	public static void Build(GameManager manager, UIManager ui)
	{
		manager.GameSettings.Units = Prefabs.ShopUnits;
		Animation shake = ui.MainCamera.gameObject.AddComponent<Animation>();
		shake.playAutomatically = false;
		AnimationClip clip = new AnimationClip();
		clip.name = "Shake";
		clip.length = 0.5f;
		shake.AddClip(clip, "Shake");
		shake.clip = clip;

		ui.UnitSelectionR = Scenes.Child(ui.transform, "UnitSelectionR");
		GameObject open = Scenes.Button(ui.transform.Find("Controls"), "UnitSelect", null, null);
		Scenes.Sprite(open.transform, "Icon").spriteName = "btn_unit";
		UIClickEvent click = Battle.ClickEvent(open, UIEvent.UnitSelect);
		click.UISwitch.EnableUI = new GameObject[] { ui.UnitSelectionR };
		ui.UnitUISlot = new StandardUI[5];
		for (int i = 0; i < 5; i++)
			ui.UnitUISlot[i] = Slot(ui.UnitSelectionR.transform, i + 1);
		ui.UnitOptionR = OptionPanel(ui.UnitSelectionR.transform);
	}

	/// <summary>
	/// "SlotN": the unit's icon, HP and shield bars, the upgrade stars, and its two faces, each a button with
	/// UISlotClickEvent: "Unit" (an occupied slot) and "Add" (the empty slot after the last unit).
	/// </summary>
	static StandardUI Slot(Transform parent, int n)
	{
		GameObject slot = Scenes.Child(parent, "Slot" + n);
		slot.transform.localPosition = new Vector3(0, -100 * n, 0);
		StandardUI ui = slot.AddComponent<StandardUI>();
		ui.PrimaryImage = Scenes.Child(slot.transform, "Icon").AddComponent<Image>();
		ui.AltImages = new Image[] { Scenes.Child(slot.transform, "HP").AddComponent<Image>(), Scenes.Child(slot.transform, "SP").AddComponent<Image>() };
		GameObject stars = Scenes.Child(slot.transform, "Stars");
		ui.PrimaryObject = stars;
		stars.AddComponent<StandardUI>().AltImages = new Image[3];
		for (int i = 0; i < 3; i++)
			stars.GetComponent<StandardUI>().AltImages[i] = Scenes.Child(stars.transform, "Star" + (i + 1)).AddComponent<Image>();
		ui.AltButtons = new GameObject[] { Face(slot.transform, "Unit", "slot_unit"), Face(slot.transform, "Add", "slot_add") };
		ui.AltButtons[1].SetActive(false);
		return ui;
	}

	static GameObject Face(Transform slot, string name, string strSprite)
	{
		GameObject face = Scenes.Button(slot, name, null, null);
		face.AddComponent<UISprite>().spriteName = strSprite;
		face.AddComponent<Button>();
		face.AddComponent<UISlotClickEvent>();
		return face;
	}

	/// <summary>
	/// UnitOptionR (a sized rect): its upgrade part (PrimaryObject: value and upgrade price, the health status, the
	/// next stats, the sell and upgrade buttons) and its shop part (SecondaryObject: the item template the shop copies).
	/// </summary>
	static GameObject OptionPanel(Transform parent)
	{
		GameObject panel = Scenes.Child(parent, "UnitOptionR");
		panel.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
		StandardUI option = panel.AddComponent<StandardUI>();

		GameObject upgrade = Scenes.Child(panel.transform, "Info");
		option.PrimaryObject = upgrade;
		StandardUI upgradeUI = upgrade.AddComponent<StandardUI>();
		upgradeUI.AltText = new Text[] { Scenes.Text(upgrade.transform, "Value"), Scenes.Text(upgrade.transform, "UpgradePrice") };
		upgradeUI.PrimaryObject = Scenes.Child(upgrade.transform, "Health");
		upgradeUI.PrimaryObject.AddComponent<StandardUI>().AltText = new Text[] { Scenes.Text(upgradeUI.PrimaryObject.transform, "Status") };
		upgradeUI.SecondaryObject = Scenes.Child(upgrade.transform, "Next");
		upgradeUI.SecondaryObject.AddComponent<StandardUI>().AltText = Stats(upgradeUI.SecondaryObject.transform);
		upgradeUI.AltButtons = new GameObject[] { Action(upgrade.transform, "Sell", UIEvent.SellUnit), Action(upgrade.transform, "Upgrade", UIEvent.UpgradeUnit) };
		upgrade.SetActive(false);

		GameObject shop = Scenes.Child(panel.transform, "Shop");
		option.SecondaryObject = shop;
		StandardUI shopUI = shop.AddComponent<StandardUI>();
		GameObject item = Scenes.Button(shop.transform, "Item", null, null);
		shopUI.PrimaryObject = item;
		StandardUI itemUI = item.AddComponent<StandardUI>();
		item.AddComponent<Button>();
		itemUI.PrimaryImage = Scenes.Child(item.transform, "Icon").AddComponent<Image>();
		itemUI.PrimaryText = Scenes.Text(item.transform, "Name");
		itemUI.SecondaryText = Scenes.Text(item.transform, "Price");
		itemUI.AltText = Stats(item.transform);
		shop.SetActive(false);
		return panel;
	}

	static Text[] Stats(Transform parent)
	{
		return new Text[] { Scenes.Text(parent, "HP"), Scenes.Text(parent, "Damage"), Scenes.Text(parent, "Range"), Scenes.Text(parent, "Shield") };
	}

	static GameObject Action(Transform parent, string name, UIEvent uiEvent)
	{
		GameObject button = Scenes.Button(parent, name, null, null);
		button.AddComponent<Button>();
		Scenes.Label(button.transform, "Label").text = name;
		Battle.ClickEvent(button, uiEvent);
		return button;
	}
}
