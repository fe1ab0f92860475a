/*
 * Keeps this object placed by UIManager at its target's position each frame and visible only in
 * Tactic mode; Initialize subscribes ShowIndicator to onTactical.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
	private Transform target;

	public void Initialize(Transform target)
	{
		this.target = target;

		GameManager.instance.onTactical += ShowIndicator;
	}

	void Update()
	{
		if (target != null)
		{
			UIManager.instance.PlaceIndicator(target.position, transform);
		}
		else
		{
			// Unsubscribes before destroying, once the target is gone, so onTactical no longer
			// calls into this object.
			GameManager.instance.onTactical -= ShowIndicator;

			Destroy(gameObject);
		}
	}
	
	public void ShowIndicator()
	{
		if (Global.currentMode == GameMode.Tactic)
		{
			if (target != null)
			{
				UIManager.instance.PlaceIndicator(target.position, transform);
			}

			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
