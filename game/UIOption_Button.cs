/*
 * Shows one on/off toggle for music, sound effects or vibration. strType decides which saved
 * setting Start reads, and each click flips the visible state and sends the new value to
 * AudioManager.
 */
using UnityEngine;

public class UIOption_Button : MonoBehaviour {

	public GameObject buttonOn;
	public GameObject buttonOff;

	public bool bIsOn;

	public string strType = string.Empty;

	public MainScene mainScene;

	void Start ()
	{
		// An unrecognised strType leaves both objects and bIsOn as they were set in the inspector.
		switch(strType)
		{
			case "BGM" :
			{
				// A stored volume of 0, or no stored value, counts as on. Any other value counts
				// as off, matching OnClickMusic.
				if (PlayerPrefs.GetFloat(GameData.SAVE_KEY_MUSICVOL, 0.0f) != 0.0f)
				{
					buttonOn.SetActive(false);
					buttonOff.SetActive(true);
					bIsOn = false;
				}
				else
				{
					buttonOn.SetActive(true);
					buttonOff.SetActive(false);
					bIsOn = true;
				}
			}break;
			
			case "SFX" :
			{
				if (PlayerPrefs.GetFloat(GameData.SAVE_KEY_SOUNDVOL, 0.0f) != 0.0f)
				{
					buttonOn.SetActive(false);
					buttonOff.SetActive(true);
					bIsOn = false;
				}
				else
				{
					buttonOn.SetActive(true);
					buttonOff.SetActive(false);
					bIsOn = true;
				}
			}break;
			
			case "VIBRATE" :
			{
				// Vibration is stored as a bool string and counts as off when nothing is stored.
				if (!bool.Parse(PlayerPrefs.GetString(GameData.SAVE_KEY_VIBRATION, "False")))
				{
					buttonOn.SetActive(false);
					buttonOff.SetActive(true);
					bIsOn = false;
				}
				else
				{
					buttonOn.SetActive(true);
					buttonOff.SetActive(false);
					bIsOn = true;
				}
			}break;
		}
	}
	
	public void ButtonSwap()
	{
		if (bIsOn)
		{
			buttonOn.SetActive(false);
			buttonOff.SetActive(true);
			bIsOn = false;
		}
		else
		{
			buttonOn.SetActive(true);
			buttonOff.SetActive(false);
			bIsOn = true;
		}
	}

	public void OnClickVibration()
	{
		// The state is flipped first, so the value sent is the new one.
		ButtonSwap();
		if(bIsOn)
		{
			AudioManager.instance.SetVibe(true);
		}
		else
		{
			AudioManager.instance.SetVibe(false);
		}
	}

	public void OnClickMusic()
	{
		ButtonSwap();
		if(bIsOn)
		{
			// On sends 0 and off sends -80, the same values Start reads as on and off.
			AudioManager.instance.SetVolumeMusic(0.0f);
		}
		else
		{
			AudioManager.instance.SetVolumeMusic(-80.0f);
		}
	}

	public void OnClickSound()
	{
		ButtonSwap();
		if(bIsOn)
		{
			AudioManager.instance.SetVolumeSound(0.0f);
		}
		else
		{
			AudioManager.instance.SetVolumeSound(-80.0f);
		}
	}
}
