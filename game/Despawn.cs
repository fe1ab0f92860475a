using UnityEngine;

public class Despawn : MonoBehaviour {
	private float lifeTime;

	public void Initialize(float duration)
	{
		lifeTime = duration;
	}
	void Update()
	{
		//Don't do anything on negative lifetime
		if(lifeTime < 0)
			return;

		//Subtract deltatime
		lifeTime -= Time.deltaTime;

		//On end of lifetime, destroy object.
		if(lifeTime <= 0)
			PoolManager.instance.Despawn(transform);
	}
}
