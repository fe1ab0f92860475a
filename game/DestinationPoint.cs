using UnityEngine;

public class DestinationPoint : MonoBehaviour
{
	
	//When object becomes live create an green indicator.
	void Start()
	{
		if(GameManager.instance.LevelObjective == Objective.GetToDestination ||
		   GameManager.instance.LevelObjective == Objective.Escort)
			UIManager.instance.CreateIndicator(transform, Color.green);
	}
	
	//On trigger enter by a unit, end the level as a win.
	void OnTriggerEnter(Collider other)
	{
		Debug.Log("OnTriggerEnter to EndTrigger 31 LayerMask.NameToLayer ('Unit')=" + LayerMask.NameToLayer("Unit")) ;
		// NameToLayer returns -1 when the "Unit" layer is undefined; that case is excluded so
		// nothing ends the level.
		if(LayerMask.NameToLayer("Unit") != -1 && other.gameObject.layer == LayerMask.NameToLayer("Unit")) {
			Debug.Log("OnTriggerEnter to EndTrigger 33 GameManager.instance.LevelObjective=" + GameManager.instance.LevelObjective) ;
			// Only destination and escort objectives are won by reaching this point.
			if(GameManager.instance.LevelObjective == Objective.GetToDestination ||
				GameManager.instance.LevelObjective == Objective.Escort) {
				Debug.Log("OnTriggerEnter to EndTrigger 35") ;
				GameManager.instance.LevelEnd(true);
			}
		}
	}

	
	//For calibration in editor view.
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// Needs a Collider on this object, otherwise drawing the gizmo throws.
		Gizmos.DrawCube(transform.position, GetComponent<Collider>().bounds.size);
	}
}
