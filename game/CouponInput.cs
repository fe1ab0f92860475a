using UnityEngine;

public class CouponInput : MonoBehaviour
{
	private UIInput uiInput;
	private string strCouponNum;

	public GameObject commonText;
	public UILabel titleText;

	public MainScene mainScene;
	public HangerAni hangerAni;			// the hangar's draw, wired in scene "MainMenu" only

	// Use this for initialization
	void Start()
	{
		titleText.text = GameData.getTranslatedString(GameData.LocaleText.InputCouponNumber);

	}
	
	// Update is called once per frame
	void Update()
	{

	}

	public void getMessage()
	{
		uiInput = this.gameObject.GetComponent<UIInput>();

		strCouponNum = uiInput.value;

		Debug.Log("getMessage text=" + strCouponNum);


		// Dashes are removed before the length check, so "ABCD-1234-WXYZ" becomes a valid
		// 12-character code.
		string strText1 = strCouponNum.Replace("-", string.Empty);

		//입력한 쿠폰 번호에서 쓸모없는 공백 제거
		string strText = strText1.Trim();

		// Only characters 0–3 and 8–11 identify the reward; the middle four are never checked. For
		// example, "ABCD1234WXYZ" looks up "ABCDWXYZ".
		if (strText.Length != 12)
		{
			CouponFailed();

			return;
		}

		string strTextHead = strText.Substring(0, 4);
		string strTextTail = strText.Substring(8, 4);
		Debug.Log("strText=" + strText + " strTextHead=" + strTextHead + " strTextTail=" + strTextTail);

		if (strTextHead.Length != 4)
		{
			CouponFailed();
			return;
		}

		if (strTextTail.Length != 4)
		{
			CouponFailed();
			return;
		}

		//Reward 조사

		int usedCoupon = PlayerPrefs.GetInt("UsedCoupon_" + strTextHead + strTextTail, 0);

		//이 코드의 쿠폰은 이미 사용함.
		if (usedCoupon == 1)
		{
			CouponFailed();
			return;
		}

		// Codes with the same head and tail share one used flag and one reward.
		string strCouponKind = GetRewardString(strTextHead + strTextTail);

		//유효하지 않는 코드
		if (strCouponKind.Length <= 0)
		{
			CouponFailed();
			return;
		}


		//금,연료,다이아
		if (strCouponKind.Equals("fuel") || strCouponKind.Equals("gold") || strCouponKind.Equals("diamond"))
		{
			//쿠폰 창 끈다
			this.gameObject.SetActive(false);

			//다이아 쿠폰은 기한 설정
			if (strText.Equals("DIAMAK7C2EAS"))
			{
				//추석(대박마켓) - 20160910까지 사용가능
				System.DateTime dt = System.DateTime.Now.ToLocalTime();
				int nYear = dt.Year;
				int nMonth = dt.Month;
				int nDay = dt.Day;

				if (nYear == 2016 && nMonth == 9 && nDay <= 10)
				{
					//보상 처리
					PlayerPrefs.SetInt("UsedCoupon_" + strTextHead + strTextTail, 1);
					PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS) + 400);
					CouponRewarded("다이아x400개");
				}
				else
				{
					CouponFailed();
				}

				return;
			}

			//보상 처리
			PlayerPrefs.SetInt("UsedCoupon_" + strTextHead + strTextTail, 1);

			switch (strCouponKind)
			{
			case "fuel":
				PlayerPrefs.SetInt(GameData.SAVE_KEY_FUEL, PlayerPrefs.GetInt(GameData.SAVE_KEY_FUEL) + 10);
				CouponRewarded("연료 x 10개");
				break;
				
			case "gold":
				PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, PlayerPrefs.GetInt(GameData.SAVE_KEY_GOLDS) + 2000);
				CouponRewarded("2000골드");
				break;
				
			case "diamond":
				PlayerPrefs.SetInt(GameData.SAVE_KEY_DIAMONDS, PlayerPrefs.GetInt(GameData.SAVE_KEY_DIAMONDS) + 5);
				CouponRewarded("다이아x5개");
				break;
			}
		}
		else	// 유닛.
		{
			// Hidden before the draw: the hangar's draw switches off the colliders of the active UI,
			// and its close switches on only those still active.
			this.gameObject.SetActive(false);	// 쿠폰 통과했으면 끈다.

			// Any other kind is a unit name. The hangar runs its coupon draw on the head and tail; the
			// lobby hands the name to the gacha as is.
			if (hangerAni != null)
				hangerAni.StartGachaAniCoupon(strTextHead + strTextTail);
			else
				mainScene.CreateGachaItem(strCouponKind);
	
			//보상 처리
			PlayerPrefs.SetInt("UsedCoupon_" + strTextHead + strTextTail, 1);
		}
	}

	/// <summary>
	/// Maps the eight head and tail characters to a reward kind. An empty string means the code is
	/// invalid.
	/// </summary>
	private string GetRewardString(string strHeadAndTail)
	{
		switch(strHeadAndTail)
		{
		case "MI9YFK02":
			return "Knight_1_2";
			
		case "MEDIHH02":
			return "Healer_5_2";
			
		case "MEDIHE52":
			return "Healer_5_2";
			
		case "MEDIHL02":
			return "Tanker_3_1";
			
		case "LIBRHR02":
			return "Healer_6_1";
			
		case "FUEL10EA":
			return "fuel";
			
		case "GOLD2THO":
			return "gold";
			
		case "DIAM2EAS":
			return "diamond";
			
		case "ARTEDN01":
			return "Dealer_7_1";
			
		case "HERMTF01":
			return "Tanker_3_4";
		}

		return string.Empty;
	}




	void CouponFailed()
	{
		commonText.SetActive(true);
		commonText.GetComponent<UILabel>().text = GameData.getTranslatedString(GameData.LocaleText.WrongCouponNumber);
	}

	void  CouponRewarded(string strReward)
	{
		commonText.SetActive(true);
		commonText.GetComponent<UILabel>().text = GameData.getTranslatedString(GameData.LocaleText.RewardTaked) + "-" + strReward;
		
	}
}
