using System.Xml;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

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
		EngineHost.RegisterScene("StageMap_Earth", StageMapScene.Build);
		EngineHost.RegisterScene("StageMap_Mars", StageMapScene.Build);
		foreach (XmlElement row in Rows("stagesetup"))
		{
			string strStage = row.GetAttribute("stageindex");
			EngineHost.RegisterScene(strStage, () => Battle.Build(strStage));
		}
		Prefabs.Register();
	}

	/// <summary>The rows of a data table (the XML file under the build output's Resources folder).</summary>
	public static XmlNodeList Rows(string strTable)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", strTable + ".xml"));
		return doc.DocumentElement.ChildNodes;
	}

	/// <summary>The first scene: the persistent object with the game's services, and the logo.</summary>
	static void BuildLogo()
	{
		GameObject data = new GameObject("GameData");
		GameData gameData = data.AddComponent<GameData>();
		gameData.menuBGM = Clip("menuBGM");
		gameData.clickSoundClip = Clip("click");
		data.AddComponent<SavedGames>();
		data.AddComponent<Connect>();
		data.AddComponent<PlayserviceSupport>().strLeaderBoardID = Options.LeaderBoardId;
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

	/// <summary>A blank placeholder sound of one second.</summary>
	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name, length = 1f };
	}

	/// <summary>A clickable NGUI button: a collider for the click and, given a target, the bound method.</summary>
	public static GameObject Button(Transform parent, string name, MonoBehaviour target, string method)
	{
		GameObject button = Child(parent, name);
		if (target != null)
			Bind(button, target, method);
		else
			button.AddComponent<BoxCollider>();
		return button;
	}

	/// <summary>Makes an object that already exists a button: a collider and a UIButton bound to the method.</summary>
	public static void Bind(GameObject go, MonoBehaviour target, string method)
	{
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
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

	public static Text Text(Transform parent, string name)
	{
		return Child(parent, name).AddComponent<Text>();
	}
}
