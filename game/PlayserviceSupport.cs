/*
 * Forwards achievement unlocks and score submissions to Google Play, sending scores to the
 * leaderboard in strLeaderBoardID.
 */
using UnityEngine;

public class PlayserviceSupport : MonoBehaviour {
	public string strLeaderBoardID;
	// Use this for initialization
	void Start () {
	
	}

	public void UnlockArchive(string strID) {
		SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(strID);
	}

	public void SubmitScore(int nScore) {
		SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(strLeaderBoardID, nScore);
	}
}
