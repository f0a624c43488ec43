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
        string userName { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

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
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public ILocalUser localUser { get { return user; } }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            this.user.SetAuthenticated(true);
            Debug.Log("[Social] Authenticate " + this.user.userName + ": signed in");
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            foreach (var kv in progress) list.Add(new Achievement(kv.Key, kv.Value));
            Debug.Log("[Social] LoadAchievements " + list.Count);
            callback(list.ToArray());
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            this.progress[achievementID] = progress;
            Debug.Log("[Social] ReportProgress " + achievementID + " " + progress);
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[Social] ReportScore " + score + " to " + board);
            callback(true);
        }

        public void ShowAchievementsUI() { Debug.Log("[Social] ShowAchievementsUI"); }
        public void ShowLeaderboardUI() { Debug.Log("[Social] ShowLeaderboardUI"); }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        bool m_Authenticated;
        public bool authenticated { get { return m_Authenticated; } }
        public string userName { get { return "Player"; } }
        public void SetAuthenticated(bool value) { m_Authenticated = value; }
    }

    public class Achievement : IAchievement
    {
        public Achievement(string id, double percent) { this.id = id; percentCompleted = percent; }
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }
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
