/*
 * Calls GoMainMenu at once and every 0.2 s until loading WorldMap replaces this scene.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		InvokeRepeating("GoMainMenu",0,0.2f);
	}

	public void GoMainMenu()
	{
		SceneManager.LoadScene("WorldMap");
	}
}
