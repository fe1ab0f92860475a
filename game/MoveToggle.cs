/*
 * Stop and resume button handler: each method plays the click sound, shows enableButton, stops or
 * resumes every unit through PathNavigation, then hides its own button so the two swap.
 */
using UnityEngine;

//인게임 이동명령 토글
public class MoveToggle : MonoBehaviour
{
	public GameObject enableButton;

	private PathNavigation pathNav;
	
	// Use this for initialization
	void Start ()
	{
		pathNav = PathNavigation.instance;
	}

	public void StopAllUnits()
	{
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
		enableButton.SetActive(true);
		pathNav.StopAllUnits();

		gameObject.SetActive(false);
	}

	public void ResumeAllUnits()
	{
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
		enableButton.SetActive(true);
		pathNav.ResumeAllUnits();
		gameObject.SetActive(false);
	}
}
