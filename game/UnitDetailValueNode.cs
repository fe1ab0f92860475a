/*
 * Holds one detail row's value, arrow and increase text fields.
 */
using UnityEngine;
using UnityEngine.UI;
public class UnitDetailValueNode : MonoBehaviour 
{
	public Text value;
	public Text upArrow;
	public Text upValue;	
}
