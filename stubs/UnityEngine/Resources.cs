// Stand-in for UnityEngine's Resources and TextAsset: prefabs the host registered, else text files under <build output>/Resources (engine stand-in).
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

		public byte[] bytes
		{
			get { return System.Text.Encoding.UTF8.GetBytes(m_text); }
		}

		public override string ToString()
		{
			return m_text;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (EngineHost.prefabs.TryGetValue(path, out prefab))
			{
				if (systemTypeInstance.IsInstanceOfType(prefab))
					return prefab;
				if (typeof(Component).IsAssignableFrom(systemTypeInstance))
					return prefab.GetComponent(systemTypeInstance);
			}
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new[] { ".xml", ".txt", ".json", "" })
				if (File.Exists(file + ext))
					return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
			return null;
		}
	}
}
