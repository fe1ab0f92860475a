/*
 * Builds the WorldMap scene in code: after the shared audio manager and the lobby, it makes one
 * root object with a WorldMap component and fills that component's fields with the music clip, the
 * labels, a background holding the world buttons, and the navigation buttons. Every button is
 * bound to the WorldMap by method name, so each string must match a method on WorldMap. The option
 * screen receives the five navigation buttons, and both popups get a Close button bound back to
 * the WorldMap.
 */
using UnityEngine;

/// <summary>The "WorldMap" scene: the world map and, beside it, the lobby (Lobby.Build).</summary>
public static class WorldMapScene
{
	public const int WorldCount = 5;

	public static void Build()
	{
		Scenes.AudioManager();
		Lobby.Build();

		GameObject root = new GameObject("WorldMap");
		Transform t = root.transform;
		WorldMap worldMap = root.AddComponent<WorldMap>();
		worldMap.BackgroundMusic = Scenes.Clip("worldMapBGM");
		worldMap.fuelComsumeText = Scenes.Label(t, "FuelConsume");
		worldMap.fuelText = Scenes.Label(t, "Fuel");
		worldMap.goldText = Scenes.Label(t, "Gold");
		worldMap.diaText = Scenes.Label(t, "Diamonds");

		// The planets slide left and right under the world buttons.
		worldMap.backGround = Scenes.Sprite(t, "Background").gameObject;
		// The array length and the loop both follow WorldCount, and world numbers start at 1, so
		// index i holds world i + 1.
		worldMap.stageButtons = new WorldMap_Button[WorldCount];
		for (int i = 0; i < WorldCount; i++)
			worldMap.stageButtons[i] = WorldButton(worldMap.backGround.transform, i + 1);
		GameObject left = Scenes.Button(t, "Left", worldMap, "OnLeftButtonClick");
		GameObject right = Scenes.Button(t, "Right", worldMap, "OnRightButtonClick");
		GameObject back = Scenes.Button(t, "Back", worldMap, "GoMainMenu");
		GameObject option = Scenes.Button(t, "Option", worldMap, "showOptionScreenR");
		GameObject cash = Scenes.Button(t, "CashShop", worldMap, "showCashShop");

		worldMap.OptionScreenR = Options.BuildOptionScreen(t, new GameObject[] { left, right, back, option, cash });
		Scenes.Button(worldMap.OptionScreenR.transform, "Close", worldMap, "closeOptionScreenR");
		worldMap.cashPopup = Options.BuildCashShop(t);
		Scenes.Button(worldMap.cashPopup.transform, "Close", worldMap, "closeCashShop");
	}

	/// <summary>One world: its button opens the stage map when unlocked; Clear, Lock and Circle are the marks WorldMap sets.</summary>
	static WorldMap_Button WorldButton(Transform parent, int nWorld)
	{
		GameObject buttonObj = Scenes.Child(parent, "World" + nWorld);
		// Worlds sit 300 units apart along x on the background; for example, world 3 is at x =
		// 600.
		buttonObj.transform.localPosition = new Vector3((nWorld - 1) * 300, 0, 0);
		WorldMap_Button button = buttonObj.AddComponent<WorldMap_Button>();
		Scenes.Bind(buttonObj, button, "GoStageMap");
		button.stageNum = nWorld;
		button.image = Scenes.Sprite(buttonObj.transform, "Image");
		button.image.spriteName = "world_" + nWorld;
		button.clearObj = Mark(buttonObj.transform, "Clear");
		button.lockObj = Mark(buttonObj.transform, "Lock");
		button.circleEffect = Mark(buttonObj.transform, "Circle");
		button.circleEffect.SetActive(false);
		return button;
	}

	static GameObject Mark(Transform parent, string strName)
	{
		UISprite mark = Scenes.Sprite(parent, strName);
		// The sprite name is the lower-cased object name, so "Clear" uses the sprite "clear".
		mark.spriteName = strName.ToLower();
		return mark.gameObject;
	}
}
