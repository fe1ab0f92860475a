// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by the host, loaded at the start of the next frame (engine stand-in).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int index;

		public string name
		{
			get { return index < 0 ? "" : EngineHost.scenes[index].Key; }
		}

		public int buildIndex
		{
			get { return index; }
		}
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			int index = EngineHost.scenes.FindIndex(s => s.Key == sceneName);
			if (index < 0)
				throw new System.ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			EngineHost.LoadScene(index);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			EngineHost.LoadScene(sceneBuildIndex);
		}

		public static Scene GetActiveScene()
		{
			return new Scene { index = EngineHost.activeScene };
		}
	}
}
