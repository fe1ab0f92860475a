// Stand-in helper for the Android plug-in's native side: delivers its callbacks on a later frame and holds the open native popups.
using System;
using System.Collections.Generic;

internal class AndroidNativeRunner : SA_Singleton<AndroidNativeRunner>
{
	readonly List<Action> callbacks = new List<Action>();
	internal readonly List<BaseAndroidPopup> popups = new List<BaseAndroidPopup>();

	/// <summary>Runs the callback in the next frame's Update, as a native answer arrives.</summary>
	internal static void Later(Action callback)
	{
		Instance.callbacks.Add(callback);
	}

	void Update()
	{
		Action[] due = callbacks.ToArray();
		callbacks.Clear();
		foreach (Action callback in due)
			callback();
	}
}
