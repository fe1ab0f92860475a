/*
 * Builds the in-game list of up to five ally unit tabs from the path navigation agents, then once
 * a second rebinds any tab whose slot now holds a different unit.
 */
using UnityEngine;
using System.Collections;

//인게임 유닛 좌상단 / 우상단의 아군유닛 리스트
//인게임 유닛 아이콘 각각도 여기 컨트롤한다.
public class IngaemUnitInfo : MonoBehaviour
{
	public GameObject unitListParent;
	public GameObject firstTab;

	private static PathNavigation pathNavigation;

	//인게임 발열성적표
	private ArrayList listTab = new ArrayList();

	// Use this for initialization
	void Start()
	{
		if(pathNavigation == null)
		{
			pathNavigation = PathNavigation.instance;
		}

		for(int i = 0; i < 5; i++)
		{
			PathNavigation.PathNavAgent agent = pathNavigation.getNavAgents(i);
			// A slot without a unit keeps its place in listTab as null, so tab i stays slot i.
			if(agent == null)
			{
				listTab.Add(null);
				continue;
			}

			if(agent.unit == null)
			{
				listTab.Add(null);
				continue;
			}

			GameObject tab;

			// Slot 0 reuses the placed firstTab; every later slot clones it.
			if(i > 0)
			{
				tab = Instantiate(firstTab);
			}
			else
			{
				tab = firstTab;
			}

			tab.transform.parent = unitListParent.transform;
			// Tabs stack downward 150 units apart, so slot 3 sits at (0, -450, 0).
			tab.transform.localPosition = Vector3.down * i * 150;
			tab.transform.localScale = Vector3.one;

			IngameUnitInfo_Tab info = tab.GetComponent<IngameUnitInfo_Tab>();
			info.agent = agent;

			listTab.Add(tab);
		}

		InvokeRepeating("UpdateInfo", 0, 1);
	}

	private void UpdateInfo()
	{
		int mUnitCount = PlayerPrefs.GetInt (GameData.SAVE_KEY_EQUIPEDUNITCOUNT);
		// The loop runs over the saved equipped unit count, indexing tabs and navigation slots
		// alike; slots without a tab are skipped.
		for (int i = 0; i < mUnitCount; i++) {
			if (listTab [i] != null) {
				GameObject tab = (GameObject)listTab [i];
				IngameUnitInfo_Tab info = tab.GetComponent<IngameUnitInfo_Tab> ();
				if (info.agent.unit == pathNavigation.getNavAgents (i).unit) {
					continue;
				} else {
					info.agent = pathNavigation.getNavAgents (i);
				}
			}
		}


	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
