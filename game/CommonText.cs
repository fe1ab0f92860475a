/*
 * Fades a UILabel out: each enable sets it opaque white, then after half a second lowers alpha by
 * 0.1 every 0.1 seconds until it falls below zero, then hides the object and stops.
 */
using UnityEngine;

public class CommonText : MonoBehaviour
{
	Color m_color;
	
	// Use this for initialization
	void Start ()
	{
		m_color = gameObject.GetComponent<UILabel>().color;
		m_color = Color.white;
		gameObject.GetComponent<UILabel>().color = m_color;
	}
	void OnEnable ()
	{
		m_color = Color.white;
		gameObject.GetComponent<UILabel>().color = m_color;

		InvokeRepeating("UpdateAlpha", 0.5f, 0.1f);
	}
	
	void UpdateAlpha ()
	{
		m_color.a -= 0.1f;
		
		if(m_color.a < 0.0f)
		{
			m_color.a = 0.0f;
			
			this.gameObject.SetActive(false);
			
			CancelInvoke("UpdateAlpha");
		}
		else
		{
			gameObject.GetComponent<UILabel>().color = m_color;
		}
	}
}
