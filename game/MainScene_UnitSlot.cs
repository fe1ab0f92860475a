using UnityEngine;

/// <summary>
/// 메인화면 배치된 캐릭터 슬롯 스크립트.
/// </summary>
public class MainScene_UnitSlot : MonoBehaviour
{
    public    GameObject                 infoObj;
    public    int                        slotNum;                    // 슬릇번호.
    public    UISprite                   robot_icon;                 //유닛 이미지 어틀라스 주소
    public    UILabel                    levelText;                  //레벨 표시 라벨
    public    int                        nClass;
    public    string                     strUnitType;
    public    UISprite[]                 stars;                      //등급 이미지 atlas

    /// <summary>
    /// 슬릇을 클릭하면 관련된 캐릭터 팝업으로 가는 함수.
    /// </summary>
    public void OpenUnitListPopup()
    {
        // Slots whose ISIN_CHARACTER key is missing do nothing when tapped. Only slots 1 and 2 are
        // set on first launch.
        if (PlayerPrefs.GetInt(GameData.SAVE_KEY_ISIN_CHARACTER_ + (slotNum + 1), -1)==-1)
            return;

        MainScene mainScene = transform.GetComponentInParent<MainScene>();
        if (mainScene != null)
        {
            mainScene.OpenUnitListPopup(strUnitType, slotNum);
        }
    }
}
