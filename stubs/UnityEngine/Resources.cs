// Stand-in for UnityEngine's Resources and TextAsset: prefabs the host registered, else XML files under <build output>/Resources (engine stand-in).
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string m_text;

		public TextAsset(string text)
		{
			m_text = text;
		}

		public string text
		{
			get { return m_text; }
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			GameObject prefab;
			if (EngineHost.prefabs.TryGetValue(path, out prefab))
				return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".xml");
			if (File.Exists(file))
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			return null;
		}
	}
}
