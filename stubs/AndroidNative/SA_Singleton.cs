// Stand-in for the Android plug-in's SA_Singleton (a MonoBehaviour singleton kept over scene loads).
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance = null;

	/// <summary>The one T; made on first use on a new object that survives scene loads.</summary>
	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}
