/*
 * Activates the Google Play Games platform and signs the player in at Start. It then handles
 * leaderboard score reports, opening the leaderboard UI and a one-time achievement unlock.
 * PlayerPrefs records whether that achievement has already been unlocked.
 */
using UnityEngine;
using GooglePlayGames;

public class GPGSController : MonoBehaviour
{
    public static GPGSController instance;

    public const string PP_OfflineScoreSent = "GPGS_OfflineScoreSent";

    /// <summary>
    /// This reads Unity's Social local user, which PlayGamesPlatform serves once Activate has run.
    /// </summary>
    public bool IsAuthenticated => UnityEngine.Social.localUser.authenticated;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this);
        }
    }

    private void Start()
    {
        PlayGamesPlatform.Activate();

        // The sign-in result is ignored here. Later checks go through IsAuthenticated.
        UnityEngine.Social.localUser.Authenticate((bool success, string errorMaybe) =>
        {
        });
    }

    #region Score

    public void PostScoreToLeaderBoard(int score)
    {
        PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) =>
        {
            HandlePostScoreToLeaderboard(success, score);
        });
    }

    private void SaveOfflineScore(int score)
    {
        PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) =>
        {
        });
    }

    public void HandlePostScoreToLeaderboard(bool success, int score)
    {
        // The key is owned by PointsController. The value defaults to 0 when nothing is stored.
        int bestScore = PlayerPrefs.GetInt(PointsController.PP_OfflineBestScore, 0);

        if (success && bestScore > score)
        {
        }
    }

    #endregion

    #region Leaderboards

    public void ShowLeaderBoards()
    {
        // The UI opens only for a signed-in player; otherwise the call does nothing.
        if (IsAuthenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }
        else
        {
            return;
        }
    }

    #endregion

    #region Achievements

    public void RecordEvent()
    {
    }

    public void Record100CoinsEvent()
    {
        // The flag is set only in the success callback, so a failed unlock is tried again on the
        // next call. Until then, every call sends both the unlock and the reveal.
        if (PlayerPrefs.GetInt("coins100", 0) == 0)
        {
            PlayGamesPlatform.Instance.UnlockAchievement("YOUR_ACHIEVEMENT_ID", success =>
            {
                if (success)
                    PlayerPrefs.SetInt("coins100", 1);
            });

            PlayGamesPlatform.Instance.RevealAchievement("YOUR_ACHIEVEMENT_ID", null);
        }
    }
    #endregion
}
