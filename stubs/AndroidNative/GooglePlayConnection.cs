// Stand-in for the Android plug-in's GooglePlayConnection (Google Play sign-in; it always succeeds).
using System;
using UnityEngine;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

	bool connected = false;
	bool connecting = false;

	public bool IsConnected
	{
		get { return connected; }
	}

	/// <summary>Signs in; the result arrives on a later frame. Does nothing while connected or connecting.</summary>
	public void Connect()
	{
		if (connected || connecting)
			return;
		connecting = true;
		AndroidNativeRunner.Later(() =>
		{
			connecting = false;
			connected = true;
			GooglePlayManager.Instance.player = new GooglePlayerTemplate("g0001");
			Debug.Log("Google Play: signed in as Player (g0001)");
			ActionConnectionResultReceived(new GooglePlayConnectionResult(true));
		});
	}

	public void Disconnect()
	{
		connected = false;
		GooglePlayManager.Instance.player = null;
		Debug.Log("Google Play: signed out");
	}
}

public class GooglePlayConnectionResult
{
	public readonly bool IsSuccess;

	public GooglePlayConnectionResult(bool isSuccess)
	{
		IsSuccess = isSuccess;
	}
}
