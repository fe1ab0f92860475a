// Stand-in for UnityEngine's legacy Animation (blank clips with a length, timed by simulated Time) and Animator (engine stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	// A method the clip calls on its object (SendMessage) when its time passes `time`.
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	// A curve of keys, evaluated linearly between them and held beyond the ends.
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public float Evaluate(float time)
		{
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	// A clip: a name, a length in seconds, its events, and the curves it plays on the object's transforms
	// (only "localEulerAngles.x/y/z" of a Transform at a path under the animated object).
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();
		internal List<KeyValuePair<string, AnimationCurve>> m_Curves = new List<KeyValuePair<string, AnimationCurve>>();

		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			m_Curves.Add(new KeyValuePair<string, AnimationCurve>(relativePath + ":" + propertyName, curve));
		}

		public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events = new List<AnimationEvent>(value); } }

		public void AddEvent(AnimationEvent evt)
		{
			m_Events.Add(evt);
		}
	}

	public class AnimationState
	{
		readonly Animation owner;
		bool m_Enabled;
		float m_Time;
		float m_Speed = 1f;
		float stamp;

		public readonly AnimationClip clip;
		public int layer;
		public WrapMode wrapMode;

		internal AnimationState(Animation owner, AnimationClip clip)
		{
			this.owner = owner;
			this.clip = clip;
			wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
			stamp = Time.time;
		}

		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public bool enabled { get { Sync(); return m_Enabled; } set { Sync(); m_Enabled = value; } }
		public float time { get { Sync(); return m_Time; } set { Sync(); m_Time = value; } }
		public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }

		// Mixing only changes which bones a clip moves; nothing is drawn here.
		public void AddMixingTransform(Transform mix)
		{
		}

		// Brings the time up to Time.time; a Once clip stops and rewinds when it runs off either end.
		internal void Sync()
		{
			float now = Time.time;
			if (m_Enabled && !owner.paused)
			{
				float from = m_Time;
				m_Time += (now - stamp) * m_Speed;
				foreach (AnimationEvent e in clip.m_Events)
					if (e.time > from && e.time <= m_Time)
						owner.passed.Add(e);
				bool once = wrapMode == WrapMode.Once || wrapMode == WrapMode.Default;
				if (once && (m_Time > length || m_Time < 0f))
				{
					m_Enabled = false;
					m_Time = 0f;
				}
			}
			stamp = now;
		}
	}

	public class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		Dictionary<string, AnimationState> states;
		internal bool paused;
		internal List<AnimationEvent> passed = new List<AnimationEvent>();

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		Dictionary<string, AnimationState> States()
		{
			if (states == null)
			{
				states = new Dictionary<string, AnimationState>();
				foreach (AnimationClip c in m_Clips)
					states[c.name] = new AnimationState(this, c);
			}
			return states;
		}

		// The clip is kept under newName (a copy when the name differs, like the engine).
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationClip named = clip;
			if (clip.name != newName)
			{
				named = new AnimationClip();
				named.name = newName;
				named.length = clip.length;
				named.wrapMode = clip.wrapMode;
			}
			List<AnimationClip> list = new List<AnimationClip>(m_Clips);
			list.RemoveAll(c => c.name == newName);
			list.Add(named);
			m_Clips = list.ToArray();
			if (m_Clip == null)
				m_Clip = named;
			States()[newName] = new AnimationState(this, named);
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				States().TryGetValue(name, out state);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States().Values)
				{
					if (state.enabled)
						return true;
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool Play()
		{
			return m_Clip != null && Play(m_Clip.name);
		}

		// Stops the other clips of the same layer; a clip already playing goes on from its time.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState other in States().Values)
			{
				if (other != state && other.layer == state.layer)
					StopState(other);
			}
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in States().Values)
				StopState(state);
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
				StopState(state);
		}

		static void StopState(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		// The events whose time the playing clips passed since the last frame.
		// Playing clips move the transforms their curves name.
		void Update()
		{
			foreach (AnimationState state in States().Values)
			{
				state.Sync();
				if (state.enabled)
					foreach (KeyValuePair<string, AnimationCurve> c in state.clip.m_Curves)
					{
						string[] target = c.Key.Split(':');
						Transform t = target[0].Length == 0 ? transform : transform.Find(target[0]);
						Vector3 angles = t.localEulerAngles;
						float value = c.Value.Evaluate(state.time);
						if (target[1].EndsWith(".x"))
							angles.x = value;
						else if (target[1].EndsWith(".y"))
							angles.y = value;
						else
							angles.z = value;
						t.localEulerAngles = angles;
					}
			}
			List<AnimationEvent> due = passed;
			passed = new List<AnimationEvent>();
			foreach (AnimationEvent e in due)
				SendMessage(e.functionName);
		}

		void OnEnable()
		{
			foreach (AnimationState state in States().Values)
				state.Sync();
			paused = false;
			if (playAutomatically && m_Clip != null && !isPlaying)
				Play();
		}

		void OnDisable()
		{
			foreach (AnimationState state in States().Values)
				state.Sync();
			paused = true;
		}
	}

	public class Animator : Behaviour
	{
		readonly HashSet<string> triggers = new HashSet<string>();

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}
	}
}
