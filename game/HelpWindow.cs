/*
 * Switches the help window between five tabs. Each button handler hides every tab, shows the one
 * at its own index, moves the highlight onto the matching button and sets the highlight's sprite.
 * tabs and buttons need at least five entries, indexed 0 to 4 in the order Skill, Tact, Rotate,
 * Tilt, ZoomIn.
 */
using UnityEngine;

public class HelpWindow : MonoBehaviour
{
	public Transform hilight;
	public GameObject[] buttons;
	public GameObject[] tabs;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnClickButtonSkill()
	{
		for (int i = 0; i < this.tabs.Length; i++)
		{
			this.tabs[i].SetActive(false);
		}
		this.tabs[0].SetActive(true);
		this.hilight.position = this.buttons[0].transform.position;
		this.hilight.GetComponent<UISprite>().spriteName = "active_type_001";
	}

	public void OnClickButtonTact()
	{
		for (int i = 0; i < this.tabs.Length; i++)
		{
			this.tabs[i].SetActive(false);
		}
		this.tabs[1].SetActive(true);
		this.hilight.position = this.buttons[1].transform.position;
		this.hilight.GetComponent<UISprite>().spriteName = "active_type_001";
	}

	public void OnClickButtonRotate()
	{
		for (int i = 0; i < this.tabs.Length; i++)
		{
			this.tabs[i].SetActive(false);
		}
		this.tabs[2].SetActive(true);
		this.hilight.position = this.buttons[2].transform.position;
		this.hilight.GetComponent<UISprite>().spriteName = "active_type_001";
	}

	public void OnClickButtonTilt()
	{
		for (int i = 0; i < this.tabs.Length; i++)
		{
			this.tabs[i].SetActive(false);
		}
		this.tabs[3].SetActive(true);
		this.hilight.position = this.buttons[3].transform.position;
		this.hilight.GetComponent<UISprite>().spriteName = "active_type_001";
	}

	public void OnClickButtonZoomIn()
	{
		for (int i = 0; i < this.tabs.Length; i++)
		{
			this.tabs[i].SetActive(false);
		}
		this.tabs[4].SetActive(true);
		this.hilight.position = this.buttons[4].transform.position;
		// Only ZoomIn uses "active_type_002". The other four tabs use "active_type_001".
		this.hilight.GetComponent<UISprite>().spriteName = "active_type_002";
	}

	public void OnClickClose()
	{
		// Closing is handed to UIManager rather than deactivating this object here.
		UIManager.instance.CloseHelpWindow();
	}
}
