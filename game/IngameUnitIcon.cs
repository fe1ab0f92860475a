/*
 * Drives one in-game unit portrait: every 0.2 s it fills the HP, SP and skill delay gauges or
 * shows the destroyed filter, and hides itself once it has no unit. Clicking a living unit
 * refocuses the camera on it; clicking a destroyed one buys its repair with gold. ActiveSkill
 * toggles the portrait as the selected UI element and slides the shared parent panel 2000 units
 * left, and VerifyInteractable moves it back.
 */
using UnityEngine;


//인게임 유닛 초상화 하나 관리하는 스크립트다.
public class IngameUnitIcon : MonoBehaviour
{
	public string SkillName;
	public UIEvent ClickEvent;
	public GameObject Robot_Icon = null;
	public GameObject HP_Guage = null;
	public GameObject SP_Guage = null;
	public GameObject Skill_Icon = null;
	public GameObject Delay_Guage = null;
	public UILabel repairPrice;
	public Unit unitObject = null;
	public GameObject destroyFilter = null;

	public bool IsOffsetMove = false;
	public bool IsMoveOn = false;

	/// <summary>
	/// Shared by every portrait and filled by the first Start; parentPlan is the first portrait's
	/// grandparent.
	/// </summary>
	private static PathManager pathManager = null;
	private static GameManager gameManager = null;
	private static GameObject parentPlan = null;

	// Use this for initialization
	void Start ()
	{
		if(pathManager == null)
		{
			pathManager = PathManager.instance;
		}

		if(gameManager == null)
		{
			gameManager = GameManager.instance;
		}

		if(parentPlan == null)
		{
			parentPlan =  transform.parent.parent.gameObject;
		}

		InvokeRepeating("UpdateUnit", 0, 0.2f);
	}

	//옆으로 막 이동하다가 옆에 붙는애니 처리
	void Update ()
	{
		if(IsOffsetMove)
		{
			float fMoveSpeed = 500;
			float fTempMagnitude = transform.localPosition.magnitude;
			// Snaps to zero when the next step would overshoot; at 500 units per second and a 0.02
			// s frame the step is 10 units.
			if(fTempMagnitude <= fMoveSpeed * Time.deltaTime)
			{
				transform.localPosition = Vector3.zero;
				IsOffsetMove = false;
				return;
			}

			Vector3 vTempNor = transform.localPosition.normalized;
			transform.localPosition -= vTempNor * fMoveSpeed * Time.deltaTime;
		}

		if(IsMoveOn)
		{
			// Adds the mouse movement since the last frame; oldMousePos is static, so all
			// portraits share it.
			transform.localPosition += Input.mousePosition - oldMousePos;
			oldMousePos = Input.mousePosition;
		}
	}

	private static Vector3 oldMousePos = Vector3.zero;
	void UpdateUnit()
	{
		if(unitObject != null)
		{
			if(unitObject.HP > 0)
			{
				if(destroyFilter.activeInHierarchy)
				{
					destroyFilter.SetActive(false);
				}

				HP_Guage.GetComponent<UISprite>().fillAmount = unitObject.CurrentHP / unitObject.TotalHP;
				SP_Guage.GetComponent<UISprite>().fillAmount = unitObject.CurrentSP / unitObject.TotalSP;
				Delay_Guage.GetComponent<UISprite>().fillAmount =  unitObject.skill_Delay / unitObject.skill_Delay_Max;
			}
			else
			{
				if( ! destroyFilter.activeInHierarchy)
				{
					destroyFilter.SetActive(true);
					// Set once when the filter first appears, so the delay gauge reads full while
					// the unit is destroyed.
					Delay_Guage.GetComponent<UISprite>().fillAmount = 1;
				}
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void ActiveSkill()
	{
		if(unitObject == null)
		{
			return;
		}

		if(unitObject.HP <= 0)
		{
			return;
		}

		// Skill use needs a living unit, enough SP for the skill cost and no remaining delay.
		if(unitObject.AbilityAttribute.skillConsume > unitObject.CurrentSP)
		{
			return;
		}

		if(unitObject.skill_Delay > 0)
		{
			return;
		}

		if(gameManager.GetSelectedUIElement() == transform)
		{
			gameManager.SetSelectUIElement(null);
		}
		else
		{
			gameManager.SetSelectUIElement(transform);
			parentPlan.transform.localPosition = Vector3.left * 2000;
		}
	}

	public void OnClick()
	{
		if(unitObject == null)
		{
			return;
		}

		if(unitObject.HP <= 0)
		{
			//+++ 조각 복원 처리
			int mMyGold = PlayerPrefs.GetInt (GameData.SAVE_KEY_GOLDS);
			int mPrice = int.Parse (AutoXmlParser.Instance.getAttributeFind (unitObject.strUnitType, "index", unitObject.name, "repairprice"));
			Debug.Log ("nMyGold=" + mMyGold + " nPrice=" + mPrice);
			// The price is the unit's repairprice attribute; with 500 gold and a price of 120, 380
			// is saved and Reverse is called.
			if (mMyGold >= mPrice) {
				mMyGold -= mPrice;
				PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, mMyGold);

				unitObject.Reverse ();
			}
			else{
				gameManager.ShowCommonText (GameData.getTranslatedString(GameData.LocaleText.NotEnoughGold));
			}
			//--- 조각 복원 처리
		}
		else
		{
			gameManager.RefocusCameraOnUnit(true, unitObject);
		}
	}

	public void VerifyInteractable()
	{
		parentPlan.transform.localPosition = Vector3.zero;
	}

	public void MoveOn()
	{
		if(unitObject.HP <= 0)
		{
			return;
		}
	}

	public void MoveOff()
	{
	}
}
