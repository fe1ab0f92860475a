// Stand-in for the Android plug-in's native popups: BaseAndroidPopup, AndroidDialog (yes/no), AndroidMessage (ok), AndroidDialogResult.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult
{
	YES,
	NO
}

public abstract class BaseAndroidPopup
{
	public string title;
	public string message;

	public event Action<AndroidDialogResult> ActionComplete = delegate { };

	/// <summary>Shows the popup (a log line) and keeps it open until the player answers.</summary>
	protected void Open(string title, string message, string answers)
	{
		this.title = title;
		this.message = message;
		AndroidNativeRunner.Instance.popups.Add(this);
		Debug.Log("[popup] " + title + ": " + message + " (" + answers + ")");
	}

	internal void Close(AndroidDialogResult result)
	{
		ActionComplete(result);
	}
}

public class AndroidDialog : BaseAndroidPopup
{
	public static AndroidDialog Create(string title, string message)
	{
		AndroidDialog dialog = new AndroidDialog();
		dialog.Open(title, message, "yes/no");
		return dialog;
	}

	/// <summary>Host hook: the open popups, oldest first, as "title: message".</summary>
	public static List<string> Pending
	{
		get
		{
			List<string> lines = new List<string>();
			foreach (BaseAndroidPopup popup in AndroidNativeRunner.Instance.popups)
				lines.Add(popup.title + ": " + popup.message);
			return lines;
		}
	}

	/// <summary>Host hook: the player's answer to the oldest open dialog or message (a message closes on any answer).</summary>
	public static void Answer(AndroidDialogResult result)
	{
		List<BaseAndroidPopup> popups = AndroidNativeRunner.Instance.popups;
		if (popups.Count == 0)
		{
			Debug.Log("[popup] none open");
			return;
		}
		BaseAndroidPopup popup = popups[0];
		popups.RemoveAt(0);
		popup.Close(result);
	}
}

public class AndroidMessage : BaseAndroidPopup
{
	public static AndroidMessage Create(string title, string message)
	{
		AndroidMessage popup = new AndroidMessage();
		popup.Open(title, message, "ok");
		return popup;
	}
}
