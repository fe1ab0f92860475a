// Stand-in for UnityEngine's audio (AudioClip, AudioSource) and UnityEngine.Audio's mixer: values are kept, nothing is heard,
// a sound started prints a line (engine stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
	// A placeholder clip with a length in seconds.
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		public bool playOnAwake = true;
		public bool loop;
		public float spatialBlend;
		bool playing;
		float startTime;
		float oneShotEnd = float.NegativeInfinity;

		// The clip plays from Play for its length (always while looping); one-shots count too.
		public bool isPlaying
		{
			get
			{
				float now = Time.time;
				bool main = playing && clip != null && (loop || now < startTime + clip.length);
				return isActiveAndEnabled && (main || now < oneShotEnd);
			}
		}

		public void Play()
		{
			startTime = Time.time;
			playing = true;
			EngineHost.Log("Sound: " + gameObject.name + " plays " + clip.name + (loop ? " in a loop" : ""));
		}

		public void PlayOneShot(AudioClip clip)
		{
			oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
			EngineHost.Log("Sound: " + gameObject.name + " plays " + clip.name + " once");
		}

		void OnEnable()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		void OnDisable()
		{
			playing = false;
			oneShotEnd = float.NegativeInfinity;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}

	// Exposed parameters by name: SetFloat stores, GetFloat reads back what was stored.
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return values.TryGetValue(name, out value);
		}
	}
}
