/*
 * Plays game audio through four AudioSources that Initialize builds under this object, each routed
 * to its own mixer group: a flat 2D source, a positional effects source, an explosion source and a
 * looping music source. The music and sound levels are exposed mixer parameters named with the
 * same save keys, so LoadData and the volume setters read and write one name in both PlayerPrefs
 * and the mixer. The vibration flag is saved alongside as a string. The Play methods use the
 * sources Initialize creates, so it has to run first.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	public AudioSource AudioSourceSFX;
	[Space]
	public AudioMixer AudioMix;
	public AudioMixerGroup MixGroupMusic, MixGroupSFX, MixGroup2D, MixGroupExplosive;

	AudioSource aSoruce2D, aSource3D, aSoruceExplosion, aSoruceBackground;



	private bool bIsVibeOn;
	void Awake(){ instance=this;}

	/// <summary>
	/// Each source is built only while its field is still null, so later calls reuse the existing
	/// sources and can only change the music clip.
	/// </summary>
	public void Initialize(AudioClip backgroundAudio)
	{
		Transform go=null;
		if(aSoruce2D==null)
		{
			go=new GameObject("Audio Source 2D").transform;
			go.transform.parent=transform;
			
			aSoruce2D= go.gameObject.AddComponent<AudioSource>();
			aSoruce2D.outputAudioMixerGroup = MixGroup2D;
			aSoruce2D.playOnAwake=false;
			aSoruce2D.spatialBlend=0;
			

		}
		
		if(aSource3D==null)
		{
			// If a prefab is assigned in AudioSourceSFX, it is cloned so its settings carry over.
			// Otherwise a fully positional source is made. Either way the source is routed to the
			// SFX group.
			if(AudioSourceSFX==null)
			{
				go=new GameObject("Audio Source 3D").transform;
				go.transform.parent=transform;
				AudioSource audioSource=go.gameObject.AddComponent<AudioSource>();
				
				audioSource.playOnAwake=false;
				audioSource.spatialBlend = 1;
				
			}else
			{
				go =Instantiate(AudioSourceSFX.transform );
			}
			
			aSource3D=go.GetComponent<AudioSource>();
			aSource3D.outputAudioMixerGroup = MixGroupSFX;
			
			go.transform.parent=transform;
		}

		if(aSoruceExplosion==null)
		{
			go=new GameObject("Explosion Audio Source").transform;
			go.transform.parent=transform;
			
			aSoruceExplosion= go.gameObject.AddComponent<AudioSource>();
			aSoruceExplosion.outputAudioMixerGroup = MixGroupExplosive;
			aSoruceExplosion.spatialBlend=1;
			aSoruceExplosion.playOnAwake=false;
			

		}

		if(aSoruceBackground==null)
		{
			go=new GameObject("Background Audio Source").transform;
			go.transform.parent=transform;
			
			aSoruceBackground= go.gameObject.AddComponent<AudioSource>();
			aSoruceBackground.outputAudioMixerGroup = MixGroupMusic;
			aSoruceBackground.spatialBlend=0;
			aSoruceBackground.loop=true;
		}

	    // Music restarts only for a non-null clip that differs from the current one, so passing
	    // the same track again lets it keep playing.
	    if ((backgroundAudio != null) && (aSoruceBackground.clip != backgroundAudio))
	    {
	        aSoruceBackground.clip = backgroundAudio;
	        aSoruceBackground.Play();
	    }

		LoadData ();
	}

	void LoadData(){

		// When nothing has been saved, both mixer levels are set to 0.
		float vol = PlayerPrefs.GetFloat (GameData.SAVE_KEY_MUSICVOL, 0f);
		AudioMix.SetFloat(GameData.SAVE_KEY_MUSICVOL, vol);

		 vol=PlayerPrefs.GetFloat(GameData.SAVE_KEY_SOUNDVOL,0);
		AudioMix.SetFloat(GameData.SAVE_KEY_SOUNDVOL,vol );

		bIsVibeOn=bool.Parse(PlayerPrefs.GetString(GameData.SAVE_KEY_VIBRATION,"False"));
	}

	public void SetVolumeSound(float volume)
	{
		AudioMix.SetFloat (GameData.SAVE_KEY_SOUNDVOL,  volume);
		Debug.Log ("SetVolumeSound vol=" + volume);
		PlayerPrefs.SetFloat (GameData.SAVE_KEY_SOUNDVOL, volume);
	}
	public void SetVolumeMusic(float volume)
	{
		AudioMix.SetFloat (GameData.SAVE_KEY_MUSICVOL,  volume);
		Debug.Log ("SetVolumeMusic vol=" + volume);
		PlayerPrefs.SetFloat (GameData.SAVE_KEY_MUSICVOL, volume);
	}

	public void SetVibe(bool bIsOnOff)
	{
		bIsVibeOn = bIsOnOff;
		Debug.Log ("SetVibe " + bIsVibeOn.ToString());
		PlayerPrefs.SetString (GameData.SAVE_KEY_VIBRATION, bIsVibeOn.ToString ());
	}

	public void Play2DSoundFX(AudioClip clip)
	{
		if(clip==null)return;
		float vol=-80;
		// The clip plays only if the parameter can be read and is above -80, the mixer's lowest
		// attenuation. A fully lowered sound level therefore also silences 2D effects.
		if (AudioMix.GetFloat (GameData.SAVE_KEY_SOUNDVOL, out vol))
		{
			if(vol>-80)
			 aSoruce2D.PlayOneShot (clip);
		}
	}

	public void Play3DSoundFX(AudioClip clip, Vector3 pos, bool isExplosive=false)
	{
		if(clip==null)return;
		if (!isExplosive) {
			aSource3D.transform.position = pos;
			aSource3D.PlayOneShot (clip);
		}
		else 
		{
			aSoruceExplosion.transform.position = pos;
			aSoruceExplosion.PlayOneShot (clip);
		}

	}

	public void Vibrate()
	{
	    if (bIsVibeOn) {
	        Handheld.Vibrate();
	    }
	}

}
