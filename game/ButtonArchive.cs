/*
 * Opens the Google Play achievements screen, connecting first when not connected; the result
 * handler unsubscribes itself and shows the screen only if the connection succeeded.
 */
using UnityEngine;

public class ButtonArchive : MonoBehaviour {

	public void viewArchive() {
		if(SA_Singleton<GooglePlayConnection>.Instance.IsConnected) {
			SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		} else {
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
		}
	}

	void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;

		if (result.IsSuccess) {
			SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		}
	}
}
