using GooglePlayGames;
using GooglePlayGames.BasicApi;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class HighscorePosting : MonoBehaviour
{
    public void preparePosting()
    {
        PlayGamesPlatform.Activate();
        // GetInt returns 0 for a missing key, so until the flag is stored the dialog is shown
        // instead of posting directly.
        if (PlayerPrefs.GetInt("HasPostedHighscoreBefore") == 1)
        {
            postHighscore();
        } else
        {
            GUIManager.Instance.showHighscorePostDialog();
        }
    }

    public void postHighscoreFirstTime()
    {
        PlayerPrefs.SetInt("HasPostedHighscoreBefore", 1);
        postHighscore();
    }

    public void postHighscore()
    {
        int highscore = GUIManager.Instance.getFinalHighscore();
        // Levels without a leaderboard map to null, and nothing is posted for them.
        string boardID = this.getLeaderboardID(LevelManager.Instance.isLevel);
        if (boardID == null)
        {
            return;
        }
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            this.reportScore(highscore, boardID);
        }
        else
        {
            // The lambda captures highscore and boardID, so the score read before sign-in is the
            // one reported once sign-in succeeds.
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    this.reportScore(highscore, boardID);
                } else
                {
                    Debug.Log("Login failed");
                }
            });
        }
    }

    public void reportScore(int score, string boardID)
    {
        // Checks sign-in again. If the user is not authenticated, nothing is reported and no GUI
        // feedback appears.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportScore(score, boardID, (bool success) =>
            {
                if (success)
                {
                    // On success the dialog closes and the post button is disabled, which prevents
                    // a second post from the same screen.
                    GUIManager.Instance.hideHighscorePostDialog();
                    GUIManager.Instance.disableHighscorePostButton();
                } else
                {
                    GUIManager.Instance.showHighscorePostFailedInformation();
                }
            });
        }
    }

    /// <summary>
    /// Only the eight listed levels have boards. Every other value returns null.
    /// </summary>
    public string getLeaderboardID(LEVEL level)
    {
        switch (level)
        {
            case LEVEL.LEVEL1:
                {
                    return LeaderboardManager.leaderboard_level_1_markt;
                }
            case LEVEL.LEVEL2:
                {
                    return LeaderboardManager.leaderboard_level_2_highlands;
                }
            case LEVEL.LEVEL4:
                {
                    return LeaderboardManager.leaderboard_level_4_mine;
                }
            case LEVEL.LEVEL5:
                {
                    return LeaderboardManager.leaderboard_level_5_dixiland;
                }
            case LEVEL.LEVEL6:
                {
                    return LeaderboardManager.leaderboard_level_6_karibik;
                }
            case LEVEL.LEVEL8:
                {
                    return LeaderboardManager.leaderboard_level_8_wald;
                }
            case LEVEL.LEVEL9:
                {
                    return LeaderboardManager.leaderboard_level_9_backstage;
                }
            case LEVEL.LEVEL10:
                {
                    return LeaderboardManager.leaderboard_level_10_feuershow;
                }
            default:
                {
                    return null;
                }
        }
    }
}
