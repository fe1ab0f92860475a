/*
 * Opens the Google Play leaderboard named by strLeaderBoardId, connecting first when not connected
 * and then opening it from a one-shot result handler on success.
 */
using UnityEngine;

public class ButtonRank : MonoBehaviour {
	public string strLeaderBoardId;
	// Use this for initialization
	void Start () {
	
	}

	public void ViewRank() {
		Debug.Log ("ButtonRank.cs 16 ViewRank GooglePlayConnection.Instance.IsConnected=" + SA_Singleton<GooglePlayConnection>.Instance.IsConnected);

		if(SA_Singleton<GooglePlayConnection>.Instance.IsConnected) {
			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(strLeaderBoardId);
		} else {
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		// Removing the handler first means a failed connection shows nothing, and retrying needs
		// another ViewRank call.
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

		if (result.IsSuccess) {
			SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(strLeaderBoardId);
		}
	}
}
