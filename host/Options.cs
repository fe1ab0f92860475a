using UnityEngine;

/// <summary>The options screen (OptionScreenR with UIOption) and the cash shop, shared by the menu scenes.</summary>
public static class Options
{
	/// <summary>deActiveObjects: the background buttons whose colliders are switched off while it is open.</summary>
	public static GameObject BuildOptionScreen(Transform parent, GameObject[] deActiveObjects)
	{
		GameObject screen = Scenes.Child(parent, "OptionScreenR");
		screen.SetActive(false);
		screen.AddComponent<UIOption>().deActiveObjects = deActiveObjects;
		return screen;
	}

	public static GameObject BuildCashShop(Transform parent)
	{
		GameObject shop = Scenes.Child(parent, "CashShop");
		shop.SetActive(false);
		return shop;
	}
}
