/*
 * Connects the game to the platform's social service for sign-in, achievements and leaderboards.
 * Start picks the Android or iOS configuration, activating Google Play Games on Android, then
 * tries to sign in. Each sign-in result raises OnAuthChanged and loads achievements; the load
 * raises OnAchievementsLoaded and allows progress reports. Leaderboard calls map the game's
 * leaderboard id to the platform id through the current configuration. They stop early when no
 * configuration or active platform exists.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialController : MonoBehaviour
{
    [SerializeField]
    private SocialPlatformConf androidConf;
    [SerializeField]
    private SocialPlatformConf iosConf;

    /// <summary>
    /// Stays null on platforms other than Android and iOS, so every leaderboard lookup returns null
    /// there.
    /// </summary>
    private SocialPlatformConf currentPlatformConf;
    /// <summary>
    /// Progress reports are dropped until an achievement load completes after a sign-in attempt.
    /// </summary>
    private bool achievementsLoaded = false;

    public UnityEvent OnAuthChanged = new UnityEvent();
    public UnityEvent OnAchievementsLoaded = new UnityEvent();

    public bool IsAuthenticated { get => Social.Active != null && Social.Active.localUser.authenticated; }

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    private void Init()
    {
        achievementsLoaded = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            currentPlatformConf = androidConf;
            InitPlayGames();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            currentPlatformConf = iosConf;
        }
        // The empty callback discards the result; listeners learn of it through OnAuthChanged
        // instead.
        Authenticate((bool success) => { });
    }

    public void Authenticate(Action<bool> callback)
    {
        if (Social.Active != null)
        {
            Social.Active.Authenticate(Social.localUser, (bool success) =>
            {
                // The shared handling runs before the caller's callback, so OnAuthChanged fires
                // first.
                AuthenticateCallback(success);
                callback(success);
            });
        }
        else
        {
            // Without an active platform, the callback gets false at once and OnAuthChanged is not
            // raised.
            callback(false);
        }
    }

    private void AuthenticateCallback(bool success)
    {
        Debug.Log("Social auth result " + success);
        OnAuthChanged.Invoke();
        // Achievements are loaded after both successful and failed sign-in attempts.
        Social.Active.LoadAchievements(LoadAchievementsCallback);
    }

    public void Logout()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Sign-out goes through Play Games only, so on other platforms this call does nothing.
            PlayGamesPlatform.Instance.SignOut();
        }
    }

    private void LoadAchievementsCallback(IAchievement[] achievements)
    {
        achievementsLoaded = true;
        OnAchievementsLoaded.Invoke();
    }

    private LeaderboardConf GetLeaderboardConf(LeaderboardAppId id)
    {
        if (currentPlatformConf == null)
        {
            return null;
        }
        // Takes the first entry whose appId matches; later entries with the same appId are
        // ignored.
        var conf = currentPlatformConf.leaderboards.Find((lc) => lc.appId == id);
        if (conf == null)
        {
            Debug.LogWarning("No leaderboard defined for id " + id + " in platform " + currentPlatformConf.name);
            return null;
        }
        return conf;
    }

    public void ShowLeaderboard(LeaderboardAppId leaderboardId)
    {
        LeaderboardConf conf = GetLeaderboardConf(leaderboardId);
        if (conf == null || Social.Active == null)
        {
            Debug.LogWarning("ShowLeaderboard no conf, or no active social platform");
            return;
        }

        // The single-leaderboard view opens only on Android; on other platforms this call ends
        // after the checks.
        if (Application.platform == RuntimePlatform.Android)
        {
            var googleSocial = Social.Active as GooglePlayGames.PlayGamesPlatform;
            if (googleSocial != null)
            {
                googleSocial.ShowLeaderboardUI(conf.plateformId, (UIStatus status) =>
                {
                    Debug.Log("Android ShowLeaderboardUI result" + status);
                });
            }
        }
    }

    public void ShowAllLeaderboards()
    {
        Social.Active.ShowLeaderboardUI();
    }

    public void ReportScoreToLeaderboard(int score, LeaderboardAppId leaderboardId)
    {
        LeaderboardConf conf = GetLeaderboardConf(leaderboardId);
        if (conf == null || Social.Active == null)
        {
            return;
        }

        // The result of the score report is ignored.
        Social.Active.ReportScore(score, conf.plateformId, (bool res) =>
        {

        });
    }

    public void ShowAchievements()
    {
        Social.Active.ShowAchievementsUI();
    }

    public void ReportAchievement(string achId, double progress)
    {
        if (Social.Active == null)
        {
            return;
        }

        if (!achievementsLoaded)
        {
            return;
        }

        Social.Active.ReportProgress(achId, progress, (bool res) =>
        {
            if (!res)
            {
                // A failed report is only logged and is not retried.
                Debug.LogWarningFormat("Failed to report achievement ({0}) progress ({1})", achId, progress);
            }
        });
    }

    private void InitPlayGames()
    {
        // Builds a default client configuration. Play Games is then made the active social
        // platform, which Authenticate reaches through Social.Active.
        var builder = new PlayGamesClientConfiguration.Builder();
        PlayGamesClientConfiguration config = builder.Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }
}
