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
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform instance;

        PlayGamesPlatform() { tag = "[PlayGames] "; }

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

        public void SignOut()
        {
            user.SetAuthenticated(false);
            Debug.Log("[PlayGames] SignOut");
        }

        public void ShowLeaderboardUI(string leaderboardId, Action<UIStatus> callback)
        {
            Debug.Log("[PlayGames] ShowLeaderboardUI " + leaderboardId);
            // Calls back at once, with Valid when signed in and NotAuthorized otherwise, and shows
            // nothing, unlike the plugin, which opens its leaderboard screen.
            callback(user.authenticated ? UIStatus.Valid : UIStatus.NotAuthorized);
        }
    }
}
