using System.Xml;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// What the engine's scene files would hold: each builder creates the objects the scripts look up or bind.
/// </summary>
public static class Scenes
{
	public const string First = "Logo";

	public static void Register()
	{
		EngineHost.RegisterScene(First, BuildLogo);
		EngineHost.RegisterScene("WorldMap", WorldMapScene.Build);
		EngineHost.RegisterScene("MainMenu", Hangar.Build);
		EngineHost.RegisterScene("StageMap_Earth", () => StageMapScene.Build(1));
		EngineHost.RegisterScene("StageMap_Mars", () => StageMapScene.Build(2));
		XmlDocument stages = new XmlDocument();
		stages.Load(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "stagesetup.xml"));
		foreach (XmlElement row in stages.DocumentElement.ChildNodes)
		{
			string strStage = row.GetAttribute("stageindex");
			EngineHost.RegisterScene(strStage, () => Battle.Build(strStage));
		}
		Prefabs.Register();
	}

	/// <summary>The first scene: the persistent object with the game's services, and the logo.</summary>
	static void BuildLogo()
	{
		GameObject data = new GameObject("GameData");
		data.AddComponent<GameData>();
		data.AddComponent<SavedGames>();
		data.AddComponent<Connect>();
		data.AddComponent<PlayserviceSupport>().strLeaderBoardID = "LEADERBOARD_ID";
		new GameObject("Logo").AddComponent<Logo>();
	}

	/// <summary>Each menu and battle scene holds its own AudioManager with the mixer and its groups.</summary>
	public static AudioManager AudioManager()
	{
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.AudioMix = new AudioMixer();
		audio.MixGroupMusic = new AudioMixerGroup();
		audio.MixGroupSFX = new AudioMixerGroup();
		audio.MixGroup2D = new AudioMixerGroup();
		audio.MixGroupExplosive = new AudioMixerGroup();
		return audio;
	}

	/// <summary>A clickable NGUI button: a collider for the click and the bound method.</summary>
	public static GameObject Button(Transform parent, string name, MonoBehaviour target, string method)
	{
		GameObject button = Child(parent, name);
		button.AddComponent<BoxCollider>();
		if (target != null)
			button.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return button;
	}

	public static GameObject Child(Transform parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent, false);
		return child;
	}

	public static UILabel Label(Transform parent, string name)
	{
		return Child(parent, name).AddComponent<UILabel>();
	}

	public static UISprite Sprite(Transform parent, string name)
	{
		return Child(parent, name).AddComponent<UISprite>();
	}
}
