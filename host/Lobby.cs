using UnityEngine;

/// <summary>The lobby (MainScene) with its slots and popups, built into the scene that holds it.</summary>
public static class Lobby
{
	public static MainScene Build()
	{
		GameObject root = new GameObject("Lobby");
		root.SetActive(false);
		MainScene mainScene = root.AddComponent<MainScene>();
		return mainScene;
	}
}
