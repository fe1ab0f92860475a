/*
 * Toggles a unit list entry between equipped and unequipped through the popup, flipping the
 * button's mode only when the popup reports success, then refreshes the main screen.
 */
using UnityEngine;

public class EquipUnitButton : MonoBehaviour
{
	//버튼의 현재 상태 이놈의 상태에 따라서 버튼이벤트가 다르다.
	public enum ButtonEquipType
	{
		Equip,
		UnEquip
	};

	//버튼의 현재 상태( 이놈의 상태에 따라서 버튼이벤트가 다르다.)
	public ButtonEquipType selEquipType;

	//링크용 유니팝업
	public UnitListPopup popup;

    //링크용 메인씬
    public MainScene mainScene;

    public void OnClickButton()
	{
		AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);
		// The button must sit directly under an object with a UnitListNode, whose slot key is
		// passed to the popup.
		UnitListNode mNode = transform.parent.GetComponent<UnitListNode>();

		if (selEquipType == ButtonEquipType.Equip) {
			if (popup.EquipUnit (mNode.strHaveUnitSlot, mNode) == true) {
				selEquipType = ButtonEquipType.UnEquip;
			}
		} else if (selEquipType == ButtonEquipType.UnEquip) {
			if (popup.UnEquipUnit (mNode.strHaveUnitSlot, mNode) == true) {
				selEquipType = ButtonEquipType.Equip;
			}
		}

        //갱신 호출을 넣어준다.
        popup.mainScene.UpdateUI();

        return;
	}
}
