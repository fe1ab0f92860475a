/*
 * Button handler asking the main scene to create a gacha item with an empty string.
 */
using UnityEngine;

//메인화면 가챠 확률 없음
public class Gacha : MonoBehaviour
{
	public MainScene mainScene;

	public void CreateGachaItem()
	{
        //배너 초기화
        mainScene.CreateGachaItem(string.Empty);
	}
}
