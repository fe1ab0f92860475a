/*
 * Holds the popup's name and skill text fields and its value rows.
 */
using UnityEngine;
using UnityEngine.UI;
public class UnitDetailPopup : MonoBehaviour 
{
	public Text UnitName;	
	public Text Skill;
	public UnitDetailValueNode[] valeuNodes;
}
