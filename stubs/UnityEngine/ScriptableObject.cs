// Stand-in for UnityEngine's ScriptableObject: a data object made by CreateInstance (engine stand-in).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T o = (T)System.Activator.CreateInstance(typeof(T), true);
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				System.Reflection.MethodInfo m = EngineHost.Find(typeof(T), message, 0);
				if (m != null)
					m.Invoke(o, null);
			}
			return o;
		}
	}
}
