using UnityEngine;

public class WaitToastController : MonoBehaviour {
	public UILabel lblWaitText;
	// Use this for initialization
	void Start () {
		// Hands this scene's label to the persistent GameData so SetWait can show or hide it.
		GameData.Instance.lblWaitText = lblWaitText;
	}
}
