/*
 * A stage-map unit icon that can glide its local position back to the origin and follow mouse
 * drags; it also calls UpdateUnit every 0.2 seconds from Start.
 */
using UnityEngine;
using System.Xml.Serialization;

public class StageMapUnitIcon : MonoBehaviour
{
	public string SkillName;
	public UIEvent ClickEvent;
	public UISprite Robot_Icon;
	public UISprite Skill_Icon;
	public GameObject HP_Guage;
	public GameObject SP_Guage;
	public bool IsOffsetMove = false;
	public bool IsMoveOn = false;

	/// <summary>
	/// Static, so all icons share one last mouse position.
	/// </summary>
	static Vector3 oldMousePos = Vector3.zero;

	void  Start ()
	{
		InvokeRepeating("UpdateUnit", 0.0f, 0.2f);
	}
	
	void Update ()
	{
		if(IsOffsetMove)
		{
			float speed = 500.0f;
			float dist = this.transform.localPosition.magnitude;
			
			// Snaps to zero once the remaining distance fits in one frame's step at 500 units per
			// second, avoiding overshoot.
			if(dist <= speed * Time.deltaTime)
			{
				this.transform.localPosition = Vector3.zero;
				IsOffsetMove = false;
				return;
			}
			else
			{
				Vector3 direction = this.transform.localPosition.normalized;
				
				this.transform.localPosition = this.transform.localPosition - (direction * speed * Time.deltaTime);
			}
		}
		
		if(IsMoveOn)
		{
			this.transform.localPosition += Input.mousePosition - oldMousePos;
			oldMousePos = Input.mousePosition;
		}
	}

	void UpdateUnit ()
	{

	}
	public void ActiveSkill ()
	{

	}

	public void OnClick ()
	{

	}

	public void VerifyInteractable ()
	{

	}
	
	public void MoveOn()
	{
	}
	
	public void MoveOff()
	{
	}
}
