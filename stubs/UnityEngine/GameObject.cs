// Stand-in for UnityEngine's GameObject: active flags, layer, tag, components, messages, Find (engine stand-in).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_asset;
		internal bool m_keep;
		Transform m_transform;

		/// <summary>
		/// Any int layer and any tag string are accepted here; Unity rejects a layer outside 0 to
		/// 31 and throws on a tag that is not defined.
		/// </summary>
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, typeof(Transform), false)
		{
		}

		internal GameObject(string name, Type transformType, bool asset)
		{
			this.name = name;
			m_asset = asset;
			m_transform = (Transform)Activator.CreateInstance(transformType, true);
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineHost.objects.Add(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_transform.m_parent;
				return m_activeSelf && ((object)p == null || p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
				return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			if (before != activeInHierarchy)
			{
				if (value)
					Activate();
				else
					Deactivate();
			}
		}

		// Awake (first time) and OnEnable for every component in the now active hierarchy.
		internal void Activate()
		{
			if (m_asset || EngineHost.loading || !activeInHierarchy)
				return;
			foreach (Component c in m_components.ToArray())
			{
				if (!c.m_destroyed && activeInHierarchy)
					c.Wake();
			}
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.Activate();
		}

		internal void Deactivate()
		{
			foreach (Component c in m_components.ToArray())
			{
				c.Disable();
				if (c is MonoBehaviour)
					((MonoBehaviour)c).StopAllCoroutines();
			}
			foreach (Transform child in m_transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf)
					child.gameObject.Deactivate();
		}

		internal void Kill()
		{
			Deactivate();
			foreach (Component c in m_components.ToArray())
			{
				if (c.m_awoken)
					EngineHost.Call(c, "OnDestroy");
				c.m_destroyed = true;
			}
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.Kill();
			m_destroyed = true;
		}

		internal void SetAsset(bool asset)
		{
			m_asset = asset;
			foreach (Transform child in m_transform.m_children)
				child.gameObject.SetAsset(asset);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			// Any Transform type replaces the current transform, carrying over its local position,
			// rotation, scale, parent and children; Unity swaps in a RectTransform this way but
			// refuses a second plain Transform.
			if (c is Transform)
			{
				Transform old = m_transform;
				Transform t = (Transform)c;
				t.m_localPosition = old.m_localPosition;
				t.m_localRotation = old.m_localRotation;
				t.m_localScale = old.m_localScale;
				t.m_parent = old.m_parent;
				if ((object)t.m_parent != null)
					t.m_parent.m_children[t.m_parent.m_children.IndexOf(old)] = t;
				t.m_children = old.m_children;
				foreach (Transform child in t.m_children)
					child.m_parent = t;
				old.m_destroyed = true;
				m_components[0] = t;
				m_transform = t;
				return t;
			}
			m_components.Add(c);
			EngineHost.components.Add(c);
			if (!m_asset && !EngineHost.loading && activeInHierarchy)
				c.Wake();
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in m_components)
				if (c is T)
					list.Add((T)(object)c);
			foreach (Transform child in m_transform.m_children)
				child.gameObject.Collect(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; (object)t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.gameObject.m_components)
					if (c is T)
						return (T)(object)c;
			}
			return default(T);
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Reaches every script of an active object (the engine also calls disabled scripts).
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy && !m_asset)
			{
				foreach (Component c in m_components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_destroyed)
						continue;
					MethodInfo m = EngineHost.Find(c.GetType(), methodName, 1) ?? EngineHost.Find(c.GetType(), methodName, 0);
					if (m == null)
						continue;
					received = true;
					EngineHost.Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			int first = parts[0] == "" ? 1 : 0;
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (go.m_asset || go.m_destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
					continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; ok && i >= first; i--)
				{
					t = t.m_parent;
					ok = (object)t != null && t.name == parts[i];
				}
				if (ok && (first == 0 || (object)t.m_parent == null))
					return go;
			}
			return null;
		}
	}
}
