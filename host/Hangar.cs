using UnityEngine;

/// <summary>The "MainMenu" scene: the hangar with its gacha timeline (HangerAni) and the lobby pieces it calls.</summary>
public static class Hangar
{
	public static void Build()
	{
		Scenes.AudioManager();
		MainScene mainScene = Lobby.Build();

		// The 3D hangar: camera, doors, the main animation holding "Mecanic" with the mechanic arm and its unit slot, the aura.
		GameObject root = new GameObject("Hangar");
		HangerAni hangerAni = root.AddComponent<HangerAni>();
		hangerAni.mainScene = mainScene;
		mainScene.couponPopup.GetComponent<CouponInput>().hangerAni = hangerAni;
		hangerAni.anis = new Animation[] { Animated(root.transform, "Camera", 2f, 0f), Animated(root.transform, "Door", 2.5f, 1f), Animated(root.transform, "Lift", 2.5f, 1f) };
		Animation mainAni = Animated(root.transform, "MainAni", 5f, 0f);
		mainAni["play"].wrapMode = WrapMode.Loop;
		mainAni.Play("play");
		hangerAni.MainAni = mainAni.gameObject;
		GameObject mechanic = Animated(Scenes.Child(mainAni.transform, "Mecanic").transform, "Mechanic", 5f, 0f).gameObject;
		mechanic.transform.localPosition = new Vector3(0f, 4.8f, 43.24f);
		hangerAni.Slot = Scenes.Child(mechanic.transform, "Slot");
		// The drawn unit turns on the slot; the hangar runs in Gacha mode, so not in play mode only.
		hangerAni.Slot.AddComponent<Unit_Spin>().PlayModeOnly = false;
		mechanic.SetActive(false);
		hangerAni.Mechanic = mechanic;
		hangerAni.AuraEffect = Scenes.Child(root.transform, "AuraEffect");
		hangerAni.Glow = Scenes.Child(hangerAni.AuraEffect.transform, "Glow");
		hangerAni.PointLight = Scenes.Child(hangerAni.AuraEffect.transform, "PointLight");
		hangerAni.BlueSwirlyAura = Scenes.Child(hangerAni.AuraEffect.transform, "BlueSwirlyAura");
		hangerAni.Glow.SetActive(false);
		hangerAni.PointLight.SetActive(false);
		hangerAni.BlueSwirlyAura.SetActive(false);
		hangerAni.AuraEffect.SetActive(false);
		hangerAni.railArrivalSound = Scenes.Clip("railArrival");
		hangerAni.cameraRotateSound = Scenes.Clip("cameraRotate");
		hangerAni.dooropenSound = Scenes.Clip("doorOpen");
		hangerAni.gachaSound = Scenes.Clip("gacha");

		// The NGUI root: the lobby, the draw buttons (GachaBox) and the result popup's close button.
		GameObject uiRoot = new GameObject("UIRoot");
		hangerAni.uiRoot = uiRoot;
		mainScene.transform.root.SetParent(uiRoot.transform, false);
		hangerAni.GachaBox = Scenes.Child(uiRoot.transform, "GachaBox");
		Scenes.Sprite(Scenes.Button(hangerAni.GachaBox.transform, "FreeButton", hangerAni, "StartGachaAniFree").transform, "Icon").spriteName = "gacha_free";
		Scenes.Sprite(Scenes.Button(hangerAni.GachaBox.transform, "GoldButton", hangerAni, "StartGachaAniGold").transform, "Icon").spriteName = "gacha_gold";
		Scenes.Sprite(Scenes.Button(hangerAni.GachaBox.transform, "DiaButton", hangerAni, "StartGachaAniDia").transform, "Icon").spriteName = "gacha_dia";
		// The back button is outside uiRoot: the draw switches off the colliders of uiRoot's active objects, and the close
		// re-enables them before EnableBackButton shows this button again.
		hangerAni.GachaOutButton = Scenes.Button(root.transform, "GachaOutButton", hangerAni, "StartGachaOut");
		Scenes.Sprite(hangerAni.GachaOutButton.transform, "Icon").spriteName = "btn_back";
		hangerAni.GachaOutButton.SetActive(false);
		GameObject closeButton = Scenes.Button(uiRoot.transform, "CloseButton", hangerAni, "UnitDetailClose");
		Scenes.Sprite(closeButton.transform, "Icon").spriteName = "btn_close";
		closeButton.SetActive(false);
		hangerAni.gachaDisableButtons = new GameObject[] { mainScene.buttons };
		MainScene_UnitSlot[] slots = mainScene.invent.GetComponentsInChildren<MainScene_UnitSlot>(true);
		hangerAni.gachaDeActiveButtons = new GameObject[slots.Length];
		for (int i = 0; i < slots.Length; i++)
			hangerAni.gachaDeActiveButtons[i] = slots[i].gameObject;

		// The result popup (uGUI): name, skill, six value rows, the "same machine" text; its close button is SecondaryObject.
		GameObject popup = new GameObject("UnitDetailPopup");
		popup.AddComponent<StandardUI>().SecondaryObject = closeButton;
		UnitDetailPopup unitDetailPopup = popup.AddComponent<UnitDetailPopup>();
		unitDetailPopup.UnitName = Scenes.Text(popup.transform, "UnitName");
		unitDetailPopup.Skill = Scenes.Text(popup.transform, "Skill");
		string[] strValues = { "HP", "SP", "ATK", "DEF", "FireRate", "Range" };
		unitDetailPopup.valeuNodes = new UnitDetailValueNode[strValues.Length];
		for (int i = 0; i < strValues.Length; i++)
		{
			UnitDetailValueNode node = Scenes.Child(popup.transform, strValues[i]).AddComponent<UnitDetailValueNode>();
			node.value = Scenes.Text(node.transform, "Value");
			node.upArrow = Scenes.Text(node.transform, "UpArrow");
			node.upArrow.text = "^";
			node.upValue = Scenes.Text(node.transform, "UpValue");
			unitDetailPopup.valeuNodes[i] = node;
		}
		hangerAni.unitDetailPopupText = Scenes.Child(popup.transform, "SameMachine");
		Scenes.Text(hangerAni.unitDetailPopupText.transform, "Text");
		hangerAni.unitDetailPopupText.SetActive(false);
		popup.SetActive(false);
		hangerAni.unitDetailPopup = popup;
	}

	/// <summary>An object with a legacy Animation holding blank "play" (and "idle") clips of the given lengths.</summary>
	static Animation Animated(Transform parent, string name, float fPlay, float fIdle)
	{
		Animation ani = Scenes.Child(parent, name).AddComponent<Animation>();
		ani.playAutomatically = false;
		ani.AddClip(new AnimationClip { length = fPlay }, "play");
		if (fIdle > 0f)
			ani.AddClip(new AnimationClip { length = fIdle }, "idle");
		return ani;
	}
}
