/*
 * Keeps reusable instances for each prefab transform. Awake pre-instantiates PreSpawnAmount
 * inactive copies of each PrespawnObject, Spawn reactivates an inactive copy or instantiates a new
 * one, and Despawn deactivates a copy for reuse. The prefab reference itself is the dictionary
 * key, so Spawn must be given that same reference to reuse pooled copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour {
	
	public int PreSpawnAmount;
	public Transform[] PrespawnObject;
	public static PoolManager instance;

	Dictionary<Transform, List<Transform>> objectPool = new Dictionary<Transform,List<Transform>>();
	
	void Awake(){

		instance = this;
		
		for(int x = 0; x < PrespawnObject.Length; x++)
		{
			// A duplicate entry in PrespawnObject makes Dictionary.Add throw.
			objectPool.Add(PrespawnObject[x], new List<Transform>());
			
			for(int y = 0; y < PreSpawnAmount; y++)
			{				
				Transform instanceObj = Instantiate(PrespawnObject[x]);
				instanceObj.gameObject.SetActive(false);
				instanceObj.parent = transform;
				objectPool[PrespawnObject[x]].Add(instanceObj);			
			}

		}
	}
	
	
	public Transform Spawn(Transform obj, Vector3 pos, Quaternion rot){
		// Passing the prefab itself as parent means no parent change, which the full overload
		// checks.
		return Spawn(obj, pos, rot, obj.transform, 0f);
	}

	public Transform Spawn(Transform obj, Vector3 pos, Quaternion rot, Transform parent){
		return Spawn(obj, pos, rot, parent, 0f);
	}

	public Transform Spawn(Transform obj, Vector3 pos, Quaternion rot, Transform parent, float lifetime){
		
		if(obj == null) return null;

		Transform instanceObj = null;

		if(!objectPool.ContainsKey(obj))
			objectPool.Add(obj, new List<Transform>());

		// Scans every entry and keeps the last inactive one; destroyed entries are skipped.
		for(int i = 0; i < objectPool[obj].Count; i++){

			if(objectPool[obj][i] == null) continue;
			
			if(!objectPool[obj][i].gameObject.activeSelf)
				instanceObj = objectPool[obj][i];
		}
		
		if(instanceObj == null){
			instanceObj = Instantiate(obj);
			objectPool[obj].Add(instanceObj);
		}
		
		instanceObj.position = pos;
		instanceObj.rotation = rot;

		if(parent != obj.transform) instanceObj.parent = parent;

		instanceObj.gameObject.SetActive(true);
		// A positive lifetime adds or reuses a Despawn component to time the object's return.
		if(lifetime > 0f){
			Despawn instanceScript = instanceObj.gameObject.GetComponent<Despawn>();
			if(instanceScript == null) instanceScript = instanceObj.gameObject.AddComponent<Despawn>();
			instanceScript.Initialize(lifetime);
		}

		return instanceObj;
	}
	
	public void Despawn(Transform spawnObj){
		Despawn(spawnObj, true);
	}

	/// <summary>
	/// With reParent false, the object stays under its current parent while hidden.
	/// </summary>
	public void Despawn(Transform spawnObj, bool reParent){
		if(reParent) spawnObj.parent = transform;
		spawnObj.gameObject.SetActive(false);
	}
	
}
