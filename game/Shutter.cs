using UnityEngine;



// 팝업 셔터 하나 하나 스크립트.
public class Shutter : MonoBehaviour
{
	public	string							strSlotIndex;				//슬롯 인덱스. (1~8)
	public	UISprite						Icon;						//가격표시 이미지
    public UILabel lblPrice;            //가격 표시 라벨.

	public	int								nPrice;						// 구매 가격
	public	string							strPriceType;				// 금 or 다이아 or 연료.

	public	UnitListPopup					unitListPopup;				//유닛리스트 팝업
	public	BuyAndSpeech					buyAndSpeech;				//유닛셔터 터치시 박스 액티브 시키기용

    //출발 가능 조건. 가챠 상황과 엔드모드 상황이 나뉘고 가챠 상황은 모두 출발 가능
    public string condi;
    public UISprite sprLockImage;
    void Start()
    {
        // A cost of "-1" means the slot has no price in that currency. Gold is checked first, then
        // diamonds.
        string strValue = AutoXmlParser.Instance.getAttributeFind("slotpurchase", "slotindex", strSlotIndex, "goldcost");
        if (!strValue.Equals("-1"))
        {
            Icon.spriteName = "Gold";
            Icon.MakePixelPerfect();
            // The price type is the sprite name, either "Gold" or "Diamon", so code that compares
            // strPriceType must use these exact strings.
            strPriceType = Icon.spriteName;

            lblPrice.text = strValue;
            nPrice = int.Parse(strValue);
        }
        else
        {
            strValue = AutoXmlParser.Instance.getAttributeFind("slotpurchase", "slotindex", strSlotIndex, "cashcost");
            if (!strValue.Equals("-1"))
            {
                Icon.spriteName = "Diamon";
                Icon.MakePixelPerfect();
                strPriceType = Icon.spriteName;

                lblPrice.text = strValue;
                nPrice = int.Parse(strValue);
            }
        }

        // Any stored value other than -1 means the slot was bought, so the shutter hides.
        int nIsChack = PlayerPrefs.GetInt(GameData.SAVE_KEY_ISIN_ + strSlotIndex, -1);
        if (nIsChack != -1)
        {
            gameObject.SetActive(false);
        }
    }

	void Disable()
	{
	}

	/// <summary>
	/// 구매 가능 메시지 팝업을 생성하는 함수. 셔터 터치시 호출. 
	/// </summary>
    public void OpenBuyAndSpeech()
    {
        AudioManager.instance.Play2DSoundFX(GameData.Instance.clickSoundClip);

        buyAndSpeech.gameObject.SetActive(true);
        buyAndSpeech.OpenBuyAndSpeech();
    }
}
