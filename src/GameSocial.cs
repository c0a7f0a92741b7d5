using System;
using UnityEngine;

/// <summary>
/// The social platform (Game Center / Google Play games) through Unity's Social API: signing the
/// local player in, achievements and leaderboards. Achievements reported complete are remembered
/// (PlayerPrefs), so each is reported once.
/// </summary>
public class GameSocial
{
    public const string SAVE_GAME_CENTER_ID = "YOUR_ACHIEVEMENT_ID_SAVE_GAME_CENTER_ID";

    private const string CompletedKeyPrefix = "achievement_completed_";

    private static GameSocial _instance;

    /// <summary>
    /// Raised when a sign-in ends, with whether it succeeded.
    /// </summary>
    public event Action<bool> OnAuthenticated;

    public static GameSocial Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameSocial();
            }
            return _instance;
        }
    }

    public bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    public void LocalUserAuth(Action<bool> callback)
    {
        Social.localUser.Authenticate(delegate(bool success)
        {
            if (callback != null)
            {
                callback(success);
            }
            if (OnAuthenticated != null)
            {
                OnAuthenticated(success);
            }
        });
    }

    public string GetPlayerDisplayName()
    {
        return Social.localUser.userName;
    }

    public bool IsAchievementCompleted(string achievementId)
    {
        return PlayerPrefs.GetInt(CompletedKeyPrefix + achievementId) == 1;
    }

    /// <summary>
    /// Reports the progress (percent) of the achievement; once the platform takes a 100% report
    /// the achievement counts as completed.
    /// </summary>
    public void ReportAchievementProgress(string achievementId, double progress)
    {
        Social.ReportProgress(achievementId, progress, delegate(bool success)
        {
            if (success && progress >= 100.0)
            {
                PlayerPrefs.SetInt(CompletedKeyPrefix + achievementId, 1);
            }
        });
    }

    public void ShowAchievementUI()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }
}
