/*
 * A stage button on the world map: the first click moves the highlight object onto it and hands
 * its stage index to the play button, and a click while its stage is already handed over starts
 * that stage if it is unlocked.
 */
using UnityEngine;
using System.Xml.Serialization;

public class StageSelectButton : MonoBehaviour
{
	public GameObject objHighlight;
	public UILabel lblStageText;
	public WorldMapPlayButton objPlayButton;
	public GameObject circleEffect;
	public GameObject clearText;
    public int stageIndex;
	
	public GameObject LockMark;
	public GameObject ClearMark;
	public GameObject Light;

	public GameObject courseLight;
	
	public void OnHighlight()
	{
		string strStage = AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", stageIndex, "stageindex");

		objHighlight.transform.parent = transform;
		objHighlight.transform.localPosition = Vector3.zero;
		
		// Looks for a name column prefixed by the lowercased locale and falls back to the plain
		// stagename column when that is empty.
		string strStageName = AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", stageIndex, GameData.getLocale().ToLower() + "stagename");
		
		if(strStageName.Length <= 0)
		{
			strStageName = AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", stageIndex, "stagename");
		}
		
		// Shows the stage name and the stored fuel cost, defaulting to 0 when nothing is saved.
		lblStageText.text = strStageName + " Fuel -" + PlayerPrefs.GetInt(GameData.SAVE_KEY_FUELCONSUME, 0);
		objPlayButton.strStage = strStage;
		
		
	}
	
	public void OnButtonClick()
	{
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
		
		string strStage = AutoXmlParser.Instance.getXmlAttributeIndexItem("stagesetup", stageIndex, "stageindex");

		int nOpenStage = PlayerPrefs.GetInt(GameData.SAVE_KEY_LASTCLEARSTAGE, 0);

		if (objPlayButton.strStage.Equals(strStage))
		{
			// Unlocked means stageIndex is at most the last cleared stage: with 3 saved, indexes 0
			// to 3 play.
			if (stageIndex+1 <= nOpenStage+1)
			{
				objPlayButton.OnPlay();
			}
		}
		else
		{
			OnHighlight();
		}
	}
}
