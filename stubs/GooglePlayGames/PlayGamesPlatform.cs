// Stand-in for the Google Play Games plugin (not the plugin): a sign-in service that always signs in and prints one line a call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum UIStatus { Valid = 1, NotAuthorized = -3 }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        PlayGamesPlatform() { }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        // Each call starts a fresh, signed-out platform.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Debug.Log("[PlayGames] Activate");
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            this.user.SetAuthenticated(true);
            Debug.Log("[PlayGames] Authenticate: signed in");
            callback(true);
        }

        public void SignOut()
        {
            user.SetAuthenticated(false);
            Debug.Log("[PlayGames] SignOut");
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            foreach (var kv in progress) list.Add(new Achievement(kv.Key, kv.Value));
            Debug.Log("[PlayGames] LoadAchievements " + list.Count);
            callback(list.ToArray());
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            this.progress[achievementID] = progress;
            Debug.Log("[PlayGames] ReportProgress " + achievementID + " " + progress);
            callback(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[PlayGames] ReportScore " + score + " to " + board);
            callback(user.authenticated);
        }

        public void ShowAchievementsUI() { Debug.Log("[PlayGames] ShowAchievementsUI"); }
        public void ShowLeaderboardUI() { Debug.Log("[PlayGames] ShowLeaderboardUI"); }

        public void ShowLeaderboardUI(string leaderboardId, Action<UIStatus> callback)
        {
            Debug.Log("[PlayGames] ShowLeaderboardUI " + leaderboardId);
            callback(user.authenticated ? UIStatus.Valid : UIStatus.NotAuthorized);
        }
    }
}
