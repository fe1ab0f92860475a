/*
 * Holds a MainScene object reference and a static mouse position; its Start and Update do nothing.
 */
using UnityEngine;

//메인화면에서 초상화로 우주창에 넣기를 처리
//조각은 EquipUnitButton에서 처리합니다.
public class MainMenu_UnitIcon : MonoBehaviour
{
	public GameObject MainScene = null;

	private static Vector3 oldMousePos = Vector3.zero;
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
