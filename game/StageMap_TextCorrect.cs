/*
 * Holds a Transform reference; enabling it runs an empty handler.
 */
using UnityEngine;

public class StageMap_TextCorrect : MonoBehaviour
{
	
	public Transform text;
	
	void OnEnable()
	{
	}
}
