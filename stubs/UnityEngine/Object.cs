// Stand-in for UnityEngine's Object: names, ids, null-compare of destroyed objects, Instantiate, Destroy, Find (engine stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id;
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			if (id == 0)
				id = ++nextId;
			return id;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_destroyed;
			bool bn = (object)b == null || b.m_destroyed;
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, false, Vector3.zero, Quaternion.identity, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, false, Vector3.zero, Quaternion.identity, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, true, position, rotation, null);
		}

		// Copies the whole hierarchy; references into it are remapped to the copies, then Awake/OnEnable run.
		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation, Transform parent)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original is Component ? ((Component)original).gameObject : original as GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if ((object)srcGo == null)
			{
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			Transform t = root.transform;
			t.SetParent(parent, false);
			if (placed)
			{
				t.position = position;
				t.rotation = rotation;
			}
			else if ((object)parent == null)
			{
				t.localPosition = srcGo.transform.position;
				t.localRotation = srcGo.transform.rotation;
			}
			foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
				if (p.Key is Component)
					CopyFields(p.Key, p.Value, map);
			root.Activate();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, src.transform.GetType(), false);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.m_localPosition = src.transform.m_localPosition;
			t.m_localRotation = src.transform.m_localRotation;
			t.m_localScale = src.transform.m_localScale;
			for (int i = 1; i < src.m_components.Count; i++)
			{
				Component c = (Component)Activator.CreateInstance(src.m_components[i].GetType(), true);
				c.m_gameObject = go;
				go.m_components.Add(c);
				EngineHost.components.Add(c);
				if (c is Behaviour)
					((Behaviour)c).m_enabled = ((Behaviour)src.m_components[i]).m_enabled;
				map[src.m_components[i]] = c;
			}
			foreach (Transform child in src.transform.m_children)
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.m_parent = t;
				t.m_children.Add(cg.transform);
			}
			return go;
		}

		// Copies what the engine would serialize: public and [SerializeField] fields of serializable types.
		static Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject))
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
						list.Add(f);
			}
			fieldCache[type] = list;
			return list;
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return t.IsSZArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || (!t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && Own(t));
		}

		// The engine's, the plug-ins' and the game's own types (and [Serializable] ones), not the runtime's.
		static bool Own(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return !asm.StartsWith("System") && t.Assembly != typeof(object).Assembly && (t.Assembly == typeof(Object).Assembly || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false));
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum)
				return v;
			object done;
			if (v is Object || v.GetType().IsValueType)
				return map.TryGetValue(v, out done) ? done : v;
			if (map.TryGetValue(v, out done))
				return done;
			Type t = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v;
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = b;
				for (int i = 0; i < a.Length; i++)
					b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList && t.IsGenericType)
			{
				IList b = (IList)Activator.CreateInstance(t);
				map[v] = b;
				foreach (object e in (IList)v)
					b.Add(CopyValue(e, map));
				return b;
			}
			if (!Own(t))
				return v;
			object copy = New(t);
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}

		// Field initializers run when there is a constructor without parameters.
		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---- Destroy ----

		// At the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			EngineHost.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;
			DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				Transform p = go.transform.m_parent;
				if ((object)p != null)
					p.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				go.Kill();
			}
			else if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				c.Disable();
				if (c.m_awoken)
					EngineHost.Call(c, "OnDestroy");
				c.gameObject.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else
			{
				// Objects that are neither GameObjects nor components are only flagged as
				// destroyed, so no OnDisable or OnDestroy runs here; Unity calls both on a
				// ScriptableObject when it is destroyed.
				obj.m_destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Flags the GameObject whether or not it sits at the root, with no warning; Unity only
			// keeps root objects across loads and warns when given a child.
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.m_keep = true;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> res = new List<T>();
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.m_asset || go.m_destroyed || !go.activeInHierarchy)
					continue;
				if (go is T)
					res.Add(go as T);
				foreach (Component c in go.m_components)
					if (c is T)
						res.Add(c as T);
			}
			return res.ToArray();
		}
	}
}
