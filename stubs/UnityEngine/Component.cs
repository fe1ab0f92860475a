// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (engine stand-in).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_onEnabled;
		internal bool m_started;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		// Awake the first time, then OnEnable when it is enabled on an active object.
		internal void Wake()
		{
			if (!m_awoken)
			{
				m_awoken = true;
				EngineHost.Call(this, "Awake");
			}
			if (!m_onEnabled && !m_destroyed && (!(this is Behaviour) || ((Behaviour)this).m_enabled) && m_gameObject.activeInHierarchy)
			{
				m_onEnabled = true;
				EngineHost.Call(this, "OnEnable");
			}
		}

		internal void Disable()
		{
			if (!m_onEnabled)
				return;
			m_onEnabled = false;
			EngineHost.Call(this, "OnDisable");
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (!value)
					Disable();
				else if (m_awoken && !m_gameObject.m_asset)
					Wake();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && m_gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0f);
		}

		/// <summary>
		/// A repeat rate of zero or below runs the method once here, whereas Unity's
		/// InvokeRepeating throws for such a rate.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			MethodInfo m = EngineHost.Find(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, method = m, due = EngineHost.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineHost.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.name == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			EngineHost.coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineHost.coroutines)
				if (ReferenceEquals(c.owner, this))
					c.done = true;
		}
	}
}
