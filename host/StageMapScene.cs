using UnityEngine;

/// <summary>
/// The "StageMap_Earth" and "StageMap_Mars" scenes: StageMap with one map per world (ten stage buttons under
/// its child 0, stageIndex = the stagesetup row), the shared highlight, the play button, labels and popups.
/// Both scenes hold every world's map, since StageMap shows the one of the stored world.
/// </summary>
public static class StageMapScene
{
	public const int StagesPerWorld = 10;

	public static void Build()
	{
		Scenes.AudioManager();
		GameObject root = new GameObject("StageMap");
		StageMap stageMap = root.AddComponent<StageMap>();
		Transform parent = root.transform;

		stageMap.lblDia = Scenes.Label(parent, "Dia");
		stageMap.lblGold = Scenes.Label(parent, "Gold");
		stageMap.lblFuel = Scenes.Label(parent, "Fuel");
		stageMap.fuelConsumeText = Scenes.Label(parent, "FuelConsume");
		stageMap.commonText = Scenes.Label(parent, "CommonText");
		stageMap.commonText.gameObject.AddComponent<CommonText>();
		stageMap.commonText.gameObject.SetActive(false);
		stageMap.lblFirstBattleLoading = Scenes.Label(parent, "FirstBattleLoading");
		stageMap.lblFirstBattleLoading.gameObject.SetActive(false);

		// The play button: a second click on a stage calls OnPlay, and the button itself does too.
		GameObject play = Scenes.Child(parent, "PlayButton");
		WorldMapPlayButton playButton = play.AddComponent<WorldMapPlayButton>();
		playButton.stageMap = stageMap;
		playButton.strStage = "";
		Scenes.Sprite(play.transform, "Icon").spriteName = "btn_play";
		Scenes.Bind(play, playButton, "OnPlay");

		// The one highlight, moved under the selected stage, carries the stage text.
		GameObject highlight = Scenes.Child(parent, "Highlight");
		Scenes.Sprite(highlight.transform, "Frame").spriteName = "stage_highlight";
		UILabel lblStageText = Scenes.Label(highlight.transform, "StageText");
		highlight.AddComponent<StageMap_TextCorrect>().text = lblStageText.transform;

		int nWorlds = AutoXmlParser.Instance.getSheetAttributeList("stagesetup", "stageindex").Count / StagesPerWorld;
		Transform maps = Scenes.Child(parent, "Maps").transform;
		stageMap.mapStages = new GameObject[nWorlds];
		for (int w = 0; w < nWorlds; w++)
		{
			GameObject map = Scenes.Child(maps, "World" + (w + 1));
			stageMap.mapStages[w] = map;
			Transform stages = Scenes.Child(map.transform, "Stages").transform;
			for (int i = 0; i < StagesPerWorld; i++)
				Stage(stages, w * StagesPerWorld + i, highlight, lblStageText, playButton);
		}
		stageMap.stageButtons = new StageSelectButton[StagesPerWorld];

		// Icons of the squad (StageMapUnitIcon); nothing in the game reads or fills them yet.
		Transform icons = Scenes.Child(parent, "UnitIcons").transform;
		stageMap.unitIcons = new StageMapUnitIcon[5];
		for (int i = 0; i < stageMap.unitIcons.Length; i++)
			stageMap.unitIcons[i] = Scenes.Child(icons, "Icon" + (i + 1)).AddComponent<StageMapUnitIcon>();

		GameObject back = Scenes.Button(parent, "BackButton", stageMap, "GoWorldMap");
		GameObject option = Scenes.Button(parent, "OptionButton", stageMap, "showOptionScreenR");
		GameObject shop = Scenes.Button(parent, "CashShopButton", stageMap, "openCashShop");
		stageMap.OptionScreenR = Options.BuildOptionScreen(parent, new GameObject[] { play, back, option, shop });
		Scenes.Button(stageMap.OptionScreenR.transform, "CloseButton", stageMap, "closeOptionScreenR");
		stageMap.cashShop = Options.BuildCashShop(parent);

		GameObject review = Scenes.Child(parent, "ReviewPopup");
		ReviewPopup reviewPopup = review.AddComponent<ReviewPopup>();
		reviewPopup.text = Scenes.Label(review.transform, "Text");
		Scenes.Button(review.transform, "YesButton", reviewPopup, "OnButtonClickYes");
		Scenes.Button(review.transform, "NoButton", reviewPopup, "OnButtonClickNo");
		review.SetActive(false);
		stageMap.reviewPopup = review;

		GameObject wait = Scenes.Child(parent, "WaitToast");
		UILabel lblWait = Scenes.Label(wait.transform, "WaitText");
		lblWait.text = "Please wait...";
		lblWait.gameObject.SetActive(false);
		wait.AddComponent<WaitToastController>().lblWaitText = lblWait;
	}

	/// <summary>One stage button: marks off until StageMap sets them, the circle never switched off by the code.</summary>
	static void Stage(Transform parent, int nRow, GameObject highlight, UILabel lblStageText, WorldMapPlayButton playButton)
	{
		GameObject button = Scenes.Child(parent, "Stage" + (nRow + 1));
		StageSelectButton stage = button.AddComponent<StageSelectButton>();
		stage.stageIndex = nRow;
		stage.objHighlight = highlight;
		stage.lblStageText = lblStageText;
		stage.objPlayButton = playButton;
		stage.Light = Mark(button, "Light", "flag_light");
		stage.courseLight = Mark(button, "CourseLight", "course_light");
		stage.ClearMark = Mark(button, "ClearMark", "mark_clear");
		stage.LockMark = Mark(button, "LockMark", "mark_lock");
		stage.circleEffect = Mark(button, "CircleEffect", "circle");
		UILabel clearText = Scenes.Label(button.transform, "ClearText");
		clearText.text = "CLEAR";
		clearText.gameObject.SetActive(false);
		stage.clearText = clearText.gameObject;
		Scenes.Bind(button, stage, "OnButtonClick");
	}

	static GameObject Mark(GameObject button, string strName, string strSprite)
	{
		UISprite mark = Scenes.Sprite(button.transform, strName);
		mark.spriteName = strSprite;
		mark.gameObject.SetActive(false);
		return mark.gameObject;
	}
}
