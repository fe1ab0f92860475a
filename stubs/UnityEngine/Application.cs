// Stand-in for UnityEngine's Application: the device is Android, the language follows the machine's setting (engine stand-in).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum SystemLanguage
	{
		English, French, German, Indonesian, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Thai,
		Turkish, Vietnamese, ChineseSimplified, ChineseTraditional
	}

	public static class Application
	{
		public static string version
		{
			// Fixed at "1.0"; Unity returns the version set in the player settings.
			get { return "1.0"; }
		}

		public static RuntimePlatform platform
		{
			// Fixed at Android; Unity reports the platform actually running.
			get { return RuntimePlatform.Android; }
		}

		// From LC_ALL or LANG, e.g. "ko_KR.UTF-8" gives Korean.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(lang))
					lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				lang = lang.ToLowerInvariant();
				switch (lang.Length < 2 ? "" : lang.Substring(0, 2))
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return lang.Contains("tw") || lang.Contains("hk") || lang.Contains("hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "es": return SystemLanguage.Spanish;
					case "it": return SystemLanguage.Italian;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "th": return SystemLanguage.Thai;
					case "tr": return SystemLanguage.Turkish;
					case "vi": return SystemLanguage.Vietnamese;
					case "id": return SystemLanguage.Indonesian;
					default: return SystemLanguage.English;
				}
			}
		}

		public static void Quit()
		{
			// Only logs and sets EngineHost.QuitRequested, where Unity closes the player.
			EngineHost.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			EngineHost.Log("Application.OpenURL " + url);
		}
	}
}
