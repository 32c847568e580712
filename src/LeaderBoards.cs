using UnityEngine;

/// <summary>
/// Signs in to the platform's leaderboard and keeps the answer in PlayerPrefs "Connected", which
/// the billing managers read to decide whether to connect again on the next start.
/// </summary>
public class LeaderBoards : MonoBehaviour
{
    public const string leaderboardID = "level";

    public void connect()
    {
        Social.localUser.Authenticate(delegate (bool success)
        {
            PlayerPrefs.SetInt("Connected", success ? 1 : 0);
            // The callers take this branch instead of showing the banner, so it is shown here.
            AdsManager.instance.ShowBanner();
        });
    }

    public void submitScore()
    {
        Social.ReportScore(GameManager.getCurrentLevel(), leaderboardID, delegate (bool success) { });
    }

    public void openLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
