// Stand-in for UnityEngine's legacy Animation (blank clips with a length, timed by simulated Time) and Animator (engine stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2
	}

	// A method the clip calls on its object (SendMessage) when its time passes `time`.
	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	// A straight curve between two keys, held beyond them.
	public class AnimationCurve
	{
		float timeStart, valueStart, timeEnd, valueEnd;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
		}

		public float Evaluate(float time)
		{
			return Mathf.Lerp(valueStart, valueEnd, (time - timeStart) / (timeEnd - timeStart));
		}
	}

	// A clip: a name, a length in seconds, its events, and the curves it plays on the object's transforms
	// (only "localEulerAngles.x/y/z" of a Transform at a path under the animated object).
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();
		internal List<(string path, string property, AnimationCurve curve)> m_Curves = new List<(string, string, AnimationCurve)>();

		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
		{
			m_Curves.Add((relativePath, propertyName, curve));
		}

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
			wrapMode = clip.wrapMode;
			stamp = Time.time;
		}

		public float length { get { return clip.length; } }
		public bool enabled { get { Sync(); return m_Enabled; } set { Sync(); m_Enabled = value; } }
		public float time { get { Sync(); return m_Time; } set { Sync(); m_Time = value; } }
		public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }

		// Mixing only changes which bones a clip moves; nothing is drawn here.
		public void AddMixingTransform(Transform mix)
		{
		}

		// Brings the time up to Time.time; a clip that does not loop stops and rewinds when it runs off either end.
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
				if (wrapMode != WrapMode.Loop && (m_Time > length || m_Time < 0f))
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

		// Playing clips move the transforms their curves name; the events whose time they passed since the
		// last frame are sent.
		void Update()
		{
			foreach (AnimationState state in States().Values)
			{
				state.Sync();
				if (state.enabled)
					foreach ((string path, string property, AnimationCurve curve) in state.clip.m_Curves)
					{
						Transform t = path.Length == 0 ? transform : transform.Find(path);
						Vector3 angles = t.localEulerAngles;
						float value = curve.Evaluate(state.time);
						if (property.EndsWith(".x"))
							angles.x = value;
						else if (property.EndsWith(".y"))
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
