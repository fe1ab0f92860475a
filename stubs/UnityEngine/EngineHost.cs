// Stand-in for the engine's player loop: the host steps frames, registers scenes and prefabs, and injects input (engine stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// Each frame advances simulated time by this amount, times Time.timeScale, where Unity
		/// measures how long each real frame took.
		/// </summary>
		public const float FrameTime = 0.02f;
		public static Action<string> Log = Console.WriteLine;
		public static string PlayerPrefsPath = Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt");
		public static bool QuitRequested;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public MethodInfo method;
			public double due;
			public float rate;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static int pendingScene = -1;
		internal static int activeScene = -1;
		internal static bool loading;
		internal static bool inFixedUpdate;
		internal static double time;
		internal static double fixedAccumulator;
		internal static int frameCount;

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void RegisterPrefab(string path, GameObject prefab)
		{
			prefab.transform.SetParent(null, false);
			prefab.SetAsset(true);
			prefabs[path] = prefab;
		}

		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, typeof(Transform), true);
		}

		public static List<GameObject> RootObjects()
		{
			return objects.FindAll(go => !go.m_asset && !go.m_destroyed && (object)go.transform.m_parent == null);
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		public static void Tap(Vector3 screenPos)
		{
			Input.mousePosition = screenPos;
			Input.Press(KeyCode.Mouse0);
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--)
				Step();
		}

		public static void Step()
		{
			frameCount++;
			time += FrameTime * Time.timeScale;
			if (pendingScene >= 0)
				LoadNow();
			components.RemoveAll(c => c.m_destroyed);
			objects.RemoveAll(go => go.m_destroyed);

			for (bool any = true; any;)
			{
				any = false;
				foreach (Component c in components.ToArray())
					if (!c.m_started && Runs(c))
					{
						c.m_started = any = true;
						Call(c, "Start");
					}
			}

			fixedAccumulator += FrameTime * Time.timeScale;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				inFixedUpdate = true;
				CallAll("FixedUpdate");
				inFixedUpdate = false;
				Physics.Step();
			}

			CallAll("Update");

			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > time + 1e-6 || !invokes.Contains(i))
					continue;
				if (i.owner.m_destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (!i.owner.m_gameObject.activeInHierarchy)
				{
					if (i.rate > 0f)
						i.due += i.rate;
					continue;
				}
				if (i.rate > 0f)
					i.due += i.rate;
				else
					invokes.Remove(i);
				Invoke(i.owner, i.method, null);
			}

			RunCoroutines(false);
			CallAll("LateUpdate");
			RunCoroutines(true);

			Object[] due = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in due)
				Object.DestroyNow(o);
			Input.EndFrame();
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (c.owner.m_destroyed || !c.owner.m_gameObject.activeInHierarchy))
					c.done = true;
				if (!c.done && c.Ready(endOfFrame))
					c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Runs(Component c)
		{
			return !c.m_destroyed && c.m_awoken && !c.m_gameObject.m_asset && (!(c is Behaviour) || ((Behaviour)c).m_enabled) && c.m_gameObject.activeInHierarchy;
		}

		static void CallAll(string message)
		{
			foreach (Component c in components.ToArray())
				if (c.m_started && Runs(c))
					Call(c, message);
		}

		static void LoadNow()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in RootObjects())
				if (!go.m_keep)
					Object.DestroyNow(go);
			activeScene = index;
			loading = true;
			try
			{
				scenes[index].Value();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject go in RootObjects())
				go.Activate();
		}

		internal static void LoadScene(int index)
		{
			if (index < 0 || index >= scenes.Count)
				throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
			pendingScene = index;
		}

		// Destroys every object and clears scenes, prefabs, time, input and cached preferences.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
					c.m_destroyed = true;
			}
			objects.Clear();
			components.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			prefabs.Clear();
			pendingScene = activeScene = -1;
			loading = inFixedUpdate = QuitRequested = false;
			time = fixedAccumulator = 0;
			frameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
			PlayerPrefs.prefs = null;
			Screen.width = 1280;
			Screen.height = 720;
			Random.rng = new System.Random(0);
			Physics.touching.Clear();
		}

		// ---- messages by reflection ----

		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// A method of that name and parameter count, at any visibility, on the type or its bases.
		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			(Type, string, int) key = (type, name, parameters);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		internal static void Call(Component c, string message)
		{
			MethodInfo m = Find(c.GetType(), message, 0);
			if (m != null)
				Invoke(c, m, null);
		}

		// Calls like the engine does: an exception is logged and the frame goes on.
		internal static void Invoke(Component c, MethodInfo m, object[] args)
		{
			object r;
			try
			{
				r = m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return;
			}
			catch (ArgumentException)
			{
				Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name);
				return;
			}
			// Any called method that returns an IEnumerator is started as a coroutine, including
			// Update or an Invoke target; Unity does this only for certain messages, such as
			// Start.
			if (r is System.Collections.IEnumerator && c is MonoBehaviour)
				((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)r);
		}
	}
}
