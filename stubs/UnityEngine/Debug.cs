// Stand-in for UnityEngine's Debug: log lines go to EngineHost.Log (engine stand-in).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Log(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			EngineHost.Log("Warning: " + message);
		}

		public static void LogError(object message)
		{
			EngineHost.Log("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			EngineHost.Log("Exception: " + exception);
		}
	}
}
