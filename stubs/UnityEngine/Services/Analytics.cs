// Stand-in for Unity Analytics and UnityEngine.Assertions (not the engine): each standard event prints one line instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Every method returns void here, whereas Unity's AnalyticsEvent methods return an
    /// AnalyticsResult.
    /// </summary>
    public static class AnalyticsEvent
    {
        public static void AchievementUnlocked(string achievementId, IDictionary<string, object> eventData = null)
        {
            Send("achievement_unlocked", eventData, "achievement_id", achievementId);
        }
        public static void TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            Send("tutorial_start", eventData, "tutorial_id", tutorialId);
        }
        public static void TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            Send("tutorial_complete", eventData, "tutorial_id", tutorialId);
        }
        public static void TutorialStep(int stepIndex, string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            Send("tutorial_step", eventData, "step_index", stepIndex, "tutorial_id", tutorialId);
        }
        public static void GameStart(IDictionary<string, object> eventData = null) { Send("game_start", eventData); }
        public static void GameOver(string levelName = null, IDictionary<string, object> eventData = null)
        {
            Send("game_over", eventData, "level_name", levelName);
        }
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Send(customEventName, eventData);
        }
        public static void ScreenVisit(string screenName, IDictionary<string, object> eventData = null)
        {
            Send("screen_visit", eventData, "screen_name", screenName);
        }
        public static void FirstInteraction(string actionId = null, IDictionary<string, object> eventData = null)
        {
            Send("first_interaction", eventData, "action_id", actionId);
        }

        // One line: "[Analytics] game_over level_name=Level score=120 ...".
        static void Send(string eventName, IDictionary<string, object> eventData, params object[] pairs)
        {
            string line = "[Analytics] " + eventName;
            for (int i = 0; i + 1 < pairs.Length; i += 2) if (pairs[i + 1] != null) line += " " + pairs[i] + "=" + pairs[i + 1];
            if (eventData != null) foreach (var kv in eventData) line += " " + kv.Key + "=" + kv.Value;
            Debug.Log(line);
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
