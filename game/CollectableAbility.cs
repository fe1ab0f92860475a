/*
 * Lifts a pooled pickup by half its renderer height when initialized and returns it to the pool
 * when collected.
 */
using UnityEngine;

public class CollectableAbility : MonoBehaviour {

    private Vector3 objectHeight = Vector3.zero;

    void Awake()
    {
        if (GetComponent<Renderer>() != null)
        {
            objectHeight = new Vector3(0, GetComponent<Renderer>().bounds.size.y / 2, 0);
        }
    }

    public void Initialize(ActiveAbility ActiveUI)
    {
        transform.position += objectHeight;
    }


	public void Collect()
	{
		PoolManager.instance.Despawn(transform);
	}
}
