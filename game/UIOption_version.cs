using UnityEngine;

/// <summary>
/// Shows the application version on this object's label.
/// </summary>
public class UIOption_version : MonoBehaviour {

	// Use this for initialization
	void Start () {

		gameObject.GetComponent<UILabel>().text = "" + Application.version;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
