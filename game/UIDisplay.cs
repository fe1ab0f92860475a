using UnityEngine;

/// <summary>
/// UI to switch when a game mode is entered: EnableUI is shown and DisableUI hidden, each sliding
/// by the direction at the same index (a missing entry or None switches at once). Leaving the mode
/// swaps the lists.
/// </summary>
[System.Serializable]
public struct UIDisplay
{
	public GameObject[] EnableUI;
	public UITransitionDirection[] EnableDirection;
	public GameObject[] DisableUI;
	public UITransitionDirection[] DisableDirection;
}
