// Stand-in for Unity Analytics and UnityEngine.Assertions (not the engine): each standard event prints one line instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult AchievementUnlocked(string achievementId, IDictionary<string, object> eventData = null)
        {
            return Send("achievement_unlocked", eventData, "achievement_id", achievementId);
        }
        public static AnalyticsResult TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            return Send("tutorial_start", eventData, "tutorial_id", tutorialId);
        }
        public static AnalyticsResult TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            return Send("tutorial_complete", eventData, "tutorial_id", tutorialId);
        }
        public static AnalyticsResult TutorialStep(int stepIndex, string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            return Send("tutorial_step", eventData, "step_index", stepIndex, "tutorial_id", tutorialId);
        }
        public static AnalyticsResult GameStart(IDictionary<string, object> eventData = null) { return Send("game_start", eventData); }
        public static AnalyticsResult GameOver(string levelName = null, IDictionary<string, object> eventData = null)
        {
            return Send("game_over", eventData, "level_name", levelName);
        }
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            return Send(customEventName, eventData);
        }
        public static AnalyticsResult ScreenVisit(string screenName, IDictionary<string, object> eventData = null)
        {
            return Send("screen_visit", eventData, "screen_name", screenName);
        }
        public static AnalyticsResult FirstInteraction(string actionId = null, IDictionary<string, object> eventData = null)
        {
            return Send("first_interaction", eventData, "action_id", actionId);
        }

        // One line: "[Analytics] game_over level_name=Level score=120 ...".
        static AnalyticsResult Send(string eventName, IDictionary<string, object> eventData, params object[] pairs)
        {
            string line = "[Analytics] " + eventName;
            for (int i = 0; i + 1 < pairs.Length; i += 2) if (pairs[i + 1] != null) line += " " + pairs[i] + "=" + pairs[i + 1];
            if (eventData != null) foreach (var kv in eventData) line += " " + kv.Key + "=" + kv.Value;
            Debug.Log(line);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Analytics.Experimental
{
    // Imported by the game, nothing used from it.
    internal static class Marker { }
}

namespace UnityEngine.Assertions
{
    // Imported by the game, nothing used from it.
    internal static class Marker { }
}
