using UnityEngine;

public class SA_Texture : MonoBehaviour {

	/// <summary>
	/// Creating own material instance for all objects
	/// </summary>
	void Awake(){
		// Own material copy, so texture changes below reach no other object.
		GetComponent<Renderer>().material = new Material(GetComponent<Renderer>().material);
	}
	
	public Texture texture {
		set{
			GetComponent<Renderer>().material.mainTexture = value;
		}
		get{
			return GetComponent<Renderer>().material.mainTexture;
		}
	}
}
