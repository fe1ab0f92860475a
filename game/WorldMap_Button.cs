/*
 * When its lock mark is hidden, resets the unit pool through MainScene, plays the click sound,
 * stores stageNum as the current world and loads the "StageMap_Earth" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldMap_Button : MonoBehaviour {
	
	public GameObject clearObj;		//clear 마크 game object
	public GameObject lockObj;		//lock 마크 game object
	public GameObject circleEffect;
	public UISprite image;			//image
	public UILabel stageText;		//stage
	public int stageNum;			//stage number
	
	void Start () {

	}

	void Update(){
	}

	public void GoStageMap()
	{
		// The lock mark's visibility is set by WorldMap.Start, so only buttons up to one past the
		// last cleared map respond.
		if(!lockObj.activeInHierarchy)
		{
            MainScene mainScene = Object.FindObjectOfType<MainScene>();
			mainScene.InitUnitPool();
			AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
			PlayerPrefs.SetInt(GameData.SAVE_KEY_CURRENTWORLD, stageNum);
			SceneManager.LoadScene("StageMap_Earth");
		}
	}
}
