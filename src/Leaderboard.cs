using UnityEngine;

/// <summary>
/// Signs in to the leaderboard service and posts the player's XP.
/// </summary>
public class Leaderboard : MonoBehaviour {

    const string XpBoard = "XP";

    public static Leaderboard Instance;

    public int AddToXp;

    void Awake ()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () 
    {
        Social.localUser.Authenticate(success => { });
	}

    public void LeaderBoardPost()
    {
        Social.ReportScore(AddToXp, XpBoard, success => { });
    }

    public void OnShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
