// Stand-in for the Android plug-in's device services: AndroidNativeUtility (locale), AN_Locale, AndroidNative, AndroidSocialGate.
using System;
using UnityEngine;

public class AndroidNativeUtility : SA_Singleton<AndroidNativeUtility>
{
	public static event Action<AN_Locale> LocaleInfoLoaded = delegate { };

	/// <summary>Reads the device locale (LC_ALL or LANG, e.g. "ko_KR.UTF-8"); the result arrives on a later frame.</summary>
	public void LoadLocaleInfo()
	{
		string lang = Environment.GetEnvironmentVariable("LC_ALL");
		if (string.IsNullOrEmpty(lang))
			lang = Environment.GetEnvironmentVariable("LANG");
		if (string.IsNullOrEmpty(lang) || lang.IndexOf('_') < 0)
			lang = "en_US";
		AN_Locale locale = new AN_Locale(lang.Split('.')[0].Split('_')[1]);
		AndroidNativeRunner.Later(() => LocaleInfoLoaded(locale));
	}
}

public class AN_Locale
{
	public readonly string CountryCode;

	public AN_Locale(string countryCode)
	{
		CountryCode = countryCode;
	}
}

public static class AndroidNative
{
	/// <summary>Asks for the device's network info; no one reads the answer, so nothing comes back.</summary>
	public static void LoadNetworkInfo()
	{
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, string subject)
	{
		Debug.Log("Share (" + caption + "): " + message);
	}
}
