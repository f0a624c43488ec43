/*
 * Tracks each listed achievement as a percentage of one stored player count against its target. On
 * every player data update it reports that percentage to the social service and raises
 * onAchievementDone the first time the percentage reaches 100. Start records the progress from the
 * data as loaded before it subscribes, so an achievement already complete at load does not fire
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class AchievementDef
{
    public string id;
    public PlayerStoredTUType stat;
    public int target;
}

[Serializable]
public class AchievementEvent : UnityEvent<AchievementDef>
{
}

public class AchievementsController : MonoBehaviour
{
    [SerializeField]
    MetaGameController metaGameController;

    public List<AchievementDef> achievements = new List<AchievementDef>();

    public AchievementEvent onAchievementDone = new AchievementEvent();

    Dictionary<AchievementDef, double> progresses = new Dictionary<AchievementDef, double>();

    void Start()
    {
        foreach (var ach in achievements)
        {
            progresses[ach] = GetProgress(ach);
        }
        metaGameController.onPlayerDataUpdated.AddListener(OnPlayerDataUpdated);
    }

    double GetProgress(AchievementDef ach)
    {
        int count = metaGameController.PlayerData.inventory.GetCount(ach.stat);
        // The result is capped at 100: a count of 30 against a target of 20 gives 150, which
        // becomes 100.
        return Math.Min(100.0, count * 100.0 / ach.target);
    }

    void OnPlayerDataUpdated()
    {
        foreach (var ach in achievements)
        {
            double progress = GetProgress(ach);
            metaGameController.Social.ReportAchievement(ach.id, progress);

            // The value is compared with the one stored last time, so the event fires only on the
            // update that crosses 100.
            bool wasDone = progresses[ach] >= 100.0;
            progresses[ach] = progress;
            if (progress >= 100.0 && !wasDone)
            {
                onAchievementDone.Invoke(ach);
            }
        }
    }
}
