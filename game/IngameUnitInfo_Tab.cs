/*
 * Shows one unit's stat card in the in-game list: once a second it swaps between skill and repair
 * buttons by HP, reloads the card's text and icon from the XML data whenever the agent's unit
 * changes, and refreshes the HP and SP gauges. Repair spends the unit's repair price in gold on a
 * destroyed unit.
 */
using UnityEngine;

//인게임 유닛 좌상단 / 우상단의 발전 성적표 컨트롤
public class IngameUnitInfo_Tab : MonoBehaviour
{
	//인게임에서만 쓰는 버튼 두개다
	public GameObject buttonTab_Active;
	public GameObject buttonTab_Repair;

	//성적표 UILabel 들
	public UILabel textClass;
	public UILabel textHP;
	public UILabel textAttack;
	public UILabel textTYPE;
	public UILabel textSP;
	public UILabel textRange;
	public UILabel textSkill;
	public UILabel textSPD;
	public UILabel textDelay;
	public UISprite robot_icon;
	public UISprite guageHP;
	public UISprite guageSP;

	/// <summary>
	/// Static, so every tab shares the instance fetched by the first Awake.
	/// </summary>
	private static PathNavigation pathNavigation = null;

	/// <summary>
	/// Last unit whose stats were loaded; comparing against it limits the XML lookups to unit
	/// changes.
	/// </summary>
	private BaseUnit oldUnit;

	public PathNavigation.PathNavAgent agent;

	void Awake()
	{
		if(pathNavigation == null)
		{
			pathNavigation = PathNavigation.instance;
		}

		// The default icon is set only if an agent with a unit is already assigned when Awake
		// runs; otherwise the first UpdateUnitState sets it from the XML.
		if (agent != null && agent.unit != null && robot_icon) {
			robot_icon.spriteName = "Robot_icon";
		}
	}

	// Use this for initialization
	void Start()
	{
		//1초에 한번씩 HP SP 업데이트 해준다.
		InvokeRepeating("UpdateUnitState", 0, 1);
	}

	void UpdateUnitState()
	{
		if(agent !=null && agent.unit != null)
		{
			if(agent.unit.HP <= 0)
			{
				//유닛이 망가졌으면 수리버튼으로 나오게 하자
				buttonTab_Active.SetActive(false);
				buttonTab_Repair.SetActive(true);
			}
			else
			{
				//유닛 살아있으면 스킬버튼으로 나오게 하자
				buttonTab_Active.SetActive(true);
				buttonTab_Repair.SetActive(false);
			}

			if(agent.unit != oldUnit)
			{
				//유닛 성적표에 있는 숫자들을 xml값에서 읽어온다.
				string mUnitType = (agent.unit as Unit).strUnitType;
				robot_icon.GetComponent<UISprite>().spriteName = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "icon");
                textClass.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "grade");
                textHP.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "totalhp");
                textAttack.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "damage");
                textTYPE.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "mechanictype");
                textSP.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "totalsp");
                textRange.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "attackrange");
                textSPD.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "speed");
                textDelay.text = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "reloadduration");
				// The skill text takes two lookups: the unit's skillindex, then that index's
				// skilltype1 in the skill table.
				string mSkill_Index = AutoXmlParser.Instance.getAttributeFind(mUnitType, "index", agent.unit.name, "skillindex");
				textSkill.text = AutoXmlParser.Instance.getAttributeFind("skill", "index", mSkill_Index, "skilltype1");

				oldUnit = agent.unit;
			}

			// Gauges refresh on every tick, even when the stats are not reloaded.
			guageHP.fillAmount = agent.unit.HP / agent.unit.TotalHP;
			guageSP.fillAmount = agent.unit.SP / agent.unit.TotalSP;
		}
	}

	//수리버튼 이벤트
	public void Repair()
	{
		if(agent.unit == null)
		{
			return;
		}

		// The repair is paid with the unit's repairprice in gold, as from its portrait.
		int mPrice = int.Parse (AutoXmlParser.Instance.getAttributeFind ((agent.unit as Unit).strUnitType, "index", agent.unit.name, "repairprice"));
		// A living unit or too little gold changes nothing. The price is parsed before this check,
		// so repairprice must be a valid integer even when no repair happens.
		if(agent.unit.HP <= 0 && PlayerPrefs.GetInt (GameData.SAVE_KEY_GOLDS) >= mPrice)
		{
			PlayerPrefs.SetInt(GameData.SAVE_KEY_GOLDS, PlayerPrefs.GetInt (GameData.SAVE_KEY_GOLDS) - mPrice);
			((Unit)agent.unit).Reverse();
		}
	}
}
