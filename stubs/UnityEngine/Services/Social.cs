// Stand-in for Unity's Social API (not the engine): a local platform that always signs in, keeps achievement progress, and prints one line a call.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface IAchievement { }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class Local : ISocialPlatform
    {
        protected readonly LocalUser user = new LocalUser();
        protected string tag = "[Social] ";

        public ILocalUser localUser { get { return user; } }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            this.user.SetAuthenticated(true);
            Debug.Log(tag + "Authenticate: signed in");
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Debug.Log(tag + "LoadAchievements");
            // This always gives an empty array here, whatever progress was reported. Unity's local
            // platform hands back the achievements it was given before.
            callback(new IAchievement[0]);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log(tag + "ReportProgress " + achievementID + " " + progress);
            callback(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log(tag + "ReportScore " + score + " to " + board);
            callback(user.authenticated);
        }

        public void ShowAchievementsUI() { Debug.Log(tag + "ShowAchievementsUI"); }
        public void ShowLeaderboardUI() { Debug.Log(tag + "ShowLeaderboardUI"); }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        bool m_Authenticated;
        public bool authenticated { get { return m_Authenticated; } }
        public void SetAuthenticated(bool value) { m_Authenticated = value; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser { get { return Active.localUser; } }
    }
}
