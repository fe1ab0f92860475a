/*
 * On start, instantiates the Map/111001 prefab loaded from Resources.
 */
using UnityEngine;

public class MapInit : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Instantiate(Resources.Load("Map/111001"));
	}
}
