using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's typed commands: each runs one player action on the engine stand-in and returns what it printed.
/// </summary>
public static class Shell
{
	public const string Commands = "wait SECONDS | click PATH | type PATH TEXT | key escape | tap PATH | answer yes|no|ok | screen | prefs | quit";

	/// <summary>Registers the scenes and prefabs, then loads the first scene (the one holding Logo and GameData).</summary>
	public static void Boot()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
		EngineHost.Run(0.1f);
	}

	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		StringBuilder output = new StringBuilder();
		switch (words[0])
		{
		case "wait":
			EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "click":
			// A uGUI button that is not interactable ignores the click.
			GameObject clicked = Find(Rest(words));
			UnityEngine.UI.Selectable selectable = clicked.GetComponent<UnityEngine.UI.Selectable>();
			if (selectable == null || selectable.interactable)
				UICamera.SimulateClick(clicked);
			EngineHost.Step();
			break;
		case "type":
			Type(Find(words[1]), words.Length > 2 ? words[2] : "");
			EngineHost.Step();
			break;
		case "key":
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Step();
			break;
		case "tap":
			EngineHost.Tap(Camera.main.WorldToScreenPoint(Find(Rest(words)).transform.position));
			EngineHost.Run(0.1f);
			break;
		case "answer":
			AndroidDialog.Answer(words[1] == "no" ? AndroidDialogResult.NO : AndroidDialogResult.YES);
			EngineHost.Run(0.1f);
			break;
		case "screen":
			Screen(output);
			break;
		case "prefs":
			if (File.Exists(EngineHost.PlayerPrefsPath))
				output.Append(File.ReadAllText(EngineHost.PlayerPrefsPath));
			break;
		case "quit":
			EngineHost.QuitRequested = true;
			break;
		default:
			output.AppendLine("unknown command; commands: " + Commands);
			break;
		}
		return output.ToString();
	}

	/// <summary>An NGUI input takes the text; a uGUI slider or toggle takes the value and sends its change event
	/// (the scene's bound OnSlide or OnToggleCheck).</summary>
	static void Type(GameObject target, string text)
	{
		UnityEngine.UI.Slider slider = target.GetComponent<UnityEngine.UI.Slider>();
		UnityEngine.UI.Toggle toggle = target.GetComponent<UnityEngine.UI.Toggle>();
		if (slider != null)
		{
			slider.value = float.Parse(text, CultureInfo.InvariantCulture);
			target.SendMessage("OnSlide", slider.value, SendMessageOptions.DontRequireReceiver);
		}
		else if (toggle != null)
		{
			toggle.isOn = text == "on";
			target.SendMessage("OnToggleCheck", SendMessageOptions.DontRequireReceiver);
		}
		else
			target.GetComponent<UIInput>().value = text;
	}

	static string Rest(string[] words)
	{
		return string.Join(" ", words, 1, words.Length - 1);
	}

	/// <summary>PATH is a root object's name, then child names joined by '/'.</summary>
	public static GameObject Find(string path)
	{
		foreach (GameObject root in EngineHost.RootObjects())
		{
			if (path == root.name)
				return root;
			if (path.StartsWith(root.name + "/"))
			{
				Transform child = root.transform.Find(path.Substring(root.name.Length + 1));
				if (child != null)
					return child.gameObject;
			}
		}
		throw new ArgumentException("no object at " + path);
	}

	/// <summary>The text form of the screen: the active scene, then every active label and sprite with its path.</summary>
	static void Screen(StringBuilder output)
	{
		output.AppendLine("scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject root in EngineHost.RootObjects())
			Describe(root.transform, root.name, output);
		foreach (string dialog in AndroidDialog.Pending)
			output.AppendLine("dialog " + dialog);
	}

	static void Describe(Transform t, string path, StringBuilder output)
	{
		if (!t.gameObject.activeSelf || t.localScale.x * t.localScale.y == 0f)
			return;
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.enabled)
			output.AppendLine(path + " = \"" + label.text + "\"");
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled)
			output.AppendLine(path + " [" + sprite.spriteName + "]");
		UnityEngine.UI.Text text = t.GetComponent<UnityEngine.UI.Text>();
		if (text != null && text.enabled)
			output.AppendLine(path + " = \"" + text.text + "\"");
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			Describe(child, path + "/" + child.name, output);
		}
	}
}
