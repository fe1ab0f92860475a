// Stand-in for UnityEngine's Time: simulated frame time advanced by EngineHost.Step (engine stand-in).
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float fixedDeltaTime
		{
			get { return 0.02f; }
		}

		public static float deltaTime
		{
			get { return EngineHost.inFixedUpdate ? fixedDeltaTime : EngineHost.FrameTime * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return EngineHost.FrameTime; }
		}

		public static float time
		{
			get { return (float)EngineHost.time; }
		}
	}
}
