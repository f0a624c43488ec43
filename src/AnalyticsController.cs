/*
 * Forwards gameplay and UI events to Unity Analytics. Start subscribes one listener per event
 * source, and each listener builds its payload when it fires, from the live state of the game
 * controllers. Tutorial events carry the tutorial definition name. Game events carry the current
 * level name, plus the score and the tile where the run ended. Menu events report screen visits
 * and only the first interaction. The serialized controllers must be assigned before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Analytics.Experimental;
using Common;

public class AnalyticsController : MonoBehaviour
{
    [SerializeField]
    private MetaGameController metaGameController;
    [SerializeField]
    private UIRootController uiRootController;
    [SerializeField]
    private AchievementsController achievementsController;

    /// <summary>
    /// Set once the first menu interaction is reported and never cleared, so later interactions
    /// send nothing for the life of this component.
    /// </summary>
    bool firstInterationDone = false;

    // Start is called before the first frame update
    void Start()
    {
        ListenTuto();
        ListenCoreGame();
        ListenUI();
        ListendAchievements();
    }

    private void ListendAchievements()
    {
        // Each unlocked achievement is reported under its id.
        achievementsController.onAchievementDone.AddListener(ach => AnalyticsEvent.AchievementUnlocked(ach.id));
    }

    private void ListenTuto()
    {
        metaGameController.Tuto.onTutoStart.AddListener(() => AnalyticsEvent.TutorialStart(metaGameController.Tuto.def.name));
        metaGameController.Tuto.onTutoEnd.AddListener(() => AnalyticsEvent.TutorialComplete(metaGameController.Tuto.def.name));
        // The step index is read when the event fires, so it is the tutorial's step at that
        // moment.
        metaGameController.Tuto.onTutoStep.AddListener(() => AnalyticsEvent.TutorialStep(metaGameController.Tuto.CurrentStepIdx, metaGameController.Tuto.def.name));
    }

    private void ListenCoreGame()
    {
        metaGameController.CoreGame.onGameStarted.AddListener(() => AnalyticsEvent.GameStart(new Dictionary<string, object>
        {
            { "level_name", metaGameController.CoreGame.CurrentLevelDef.name}
        }));
        metaGameController.CoreGame.onGameEnded.AddListener((gameState) =>
        {
            var dict = new Dictionary<string, object>();
            dict.Add("score", gameState.inventory.GetCount(CoreGameTUType.SCORE));
            // The kayak's tile at the moment the game-ended event fires is reported as where the
            // run ended, together with that tile's section and indices.
            dict.Add("death_tile", metaGameController.CoreGame.KayakController.CurrentTile.TileDef.name);
            dict.Add("death_tile_idx", metaGameController.CoreGame.KayakController.CurrentTile.Index);
            dict.Add("death_section", metaGameController.CoreGame.KayakController.CurrentTile.Section.name);
            dict.Add("death_section_idx", metaGameController.CoreGame.KayakController.CurrentTile.SectionIndex);
            AnalyticsEvent.GameOver(metaGameController.CoreGame.CurrentLevelDef.name, dict);
        });
        // The score sent is the player's score at the moment of the revive.
        metaGameController.CoreGame.onRevived.AddListener(() => AnalyticsEvent.Custom("revive",new Dictionary<string, object>
        {
            { "level_name", metaGameController.CoreGame.CurrentLevelDef.name},
            { "score", metaGameController.CoreGame.PlayerState.inventory.GetCount(CoreGameTUType.SCORE)}
        }));
    }

    private void ListenUI()
    {
        // Only submenus listed when Start runs are subscribed; menus added to the list later are
        // not tracked.
        foreach (var submenu in uiRootController.AllSubMenus)
        {
            submenu.onInteraction.AddListener(TrackFirstInteraction);
            submenu.onShow.AddListener((menu_id) => AnalyticsEvent.ScreenVisit(menu_id));
        }
    }

    private void TrackFirstInteraction(string menu_id, string interaction_id)
    {
        if (!firstInterationDone)
        {
            // The event name joins the menu and interaction ids with an underscore, so "shop" and
            // "buy" give "shop_buy".
            AnalyticsEvent.FirstInteraction($"{menu_id}_{interaction_id}");
            firstInterationDone = true;
        }
    }
}
