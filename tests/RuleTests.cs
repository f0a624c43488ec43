/*
 * Checks the rules behind the jobs, with several cases per test. It covers level drawing and
 * alignment, scoring and combos, pooling of spawned content, saving, revive and rate limits, pause
 * and countdown, tutorial gating and the back key. Ride walks the kayak through tiles 1 to last
 * and records every tile it sees, because tiles left behind are dropped. Esc is one back-key press
 * followed by a frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerStoredTUType;

// The rules the jobs rest on, related cases grouped.
public class RuleTests
{
    const string Esc = "key down Escape;key up Escape;frames 1";

    // Every tile met while the kayak goes down to tile `last`: index -> tile.
    static Dictionary<int, TileInstance> Ride(Game g, int last)
    {
        var seen = new Dictionary<int, TileInstance>();
        for (int i = 1; i <= last; i++)
        {
            // A tile appears in several windows, so later sightings overwrite earlier ones under
            // the same index.
            foreach (var t in g.Enter(i).Tiles) seen[t.Index] = t;
        }
        return seen;
    }

    [Fact]
    public void LevelIsDrawnBySeedAndZoneAroundTheKayak()
    {
        using var g = new Game(RuntimePlatform.LinuxEditor, Game.Save()).Play();
        // After tile 7, the window holds 6 to 10, and tiles 0 to 10 have been seen.
        var first = Ride(g, 7);
        Assert.Equal(new[] { 6, 7, 8, 9, 10 }, g.Tiles.Select(t => t.Index));
        Assert.Equal(Enumerable.Range(0, 11), first.Keys.OrderBy(i => i));
        foreach (var t in first.Values)
        {
            // Sections 0 and 1 are Easy at speed 1, and later sections are Hard at 1.2. The time
            // scale has followed to 1.2.
            Assert.Equal(t.SectionIndex < 2 ? "Easy" : "Hard", t.Section.name);
            Assert.Equal(t.SectionIndex < 2 ? 1f : 1.2f, t.GameSpeed);
        }
        Assert.Equal(1.2f, Time.timeScale);
        string level = Game.Describe(first.Values);
        // Restarting with the S key must draw the identical level.
        g.Run("key down S;key up S;frames 2").Begin();
        Assert.Equal(level, Game.Describe(Ride(g, 7).Values));
    }

    [Fact]
    public void TilesAreMirroredAndAlignedWithinTheMaxAngle()
    {
        using var g = new Game(save: Game.Save()).Play();
        for (int run = 0; run < 3; run++)
        {
            var sections = new Dictionary<int, bool>();
            for (int i = 1; i <= 12; i++)
            {
                var tiles = g.Enter(i).Tiles;
                for (int k = 0; k < tiles.Length; k++)
                {
                    TileInstance tile = tiles[k];
                    // Maps any yaw into [-180, 180). For example, 350 gives (350 + 540) % 360 -
                    // 180 = -10.
                    float yaw = (tile.transform.eulerAngles.y + 540) % 360 - 180;
                    Assert.InRange(yaw, -90.01f, 90.01f);
                    // A section shares one mirroring, fixed by its first tile. Hard Coins tiles
                    // are the exception and are expected to be the opposite.
                    bool flipped = tile.Section.name == "Hard" && tile.TileDef.name == "Coins";
                    if (!sections.ContainsKey(tile.SectionIndex) && !flipped) sections[tile.SectionIndex] = tile.Mirrored;
                    Assert.Equal(sections[tile.SectionIndex] ^ flipped, tile.Mirrored);
                    // Mirroring shows as a negative x scale on the spawned content.
                    Assert.Equal(tile.Mirrored ? -1f : 1f, Mathf.Sign(tile.SpawnedContent.lossyScale.x));
                    if (k == 0) continue;
                    TileInstance prev = tiles[k - 1];
                    // Each tile starts at the previous tile's exit and is turned by the previous
                    // tile's Rotation, compared modulo 360.
                    Assert.True((tile.transform.position - prev.TileBase.exit.transform.position).magnitude < 0.01f, tile.name);
                    Assert.Equal(0f, ((tile.transform.eulerAngles.y - prev.transform.eulerAngles.y - prev.Rotation) % 360 + 540) % 360 - 180, 1);
                }
            }
            // Section 0 is never mirrored, checked over three runs.
            Assert.False(sections[0]);
            g.Run("send InGame PauseClicked;send Pause Restart;frames 2").Begin();
        }
    }

    [Fact]
    public void ScorerMultipliesFillsAndResetsTheCombo()
    {
        using var g = new Game(save: Game.Save()).Play();
        var s = g.Scorer;
        // Three nears take the score from 10 to 90 and the multiplier to 2, with the combo ratio
        // at 0.1.
        for (int i = 0; i < 3; i++) s.Score("near");
        Assert.Equal(90, g.Score);
        Assert.Equal(2, s.CurrentMultiplier.multiplier);
        Assert.Equal(0.1f, s.GetComboRatio(), 3);
        // A side hit resets the multiplier and the combo and shows skip!.
        g.Run("contact Rock(Clone) Side collision enter;frames 1");
        Assert.Equal(1, s.CurrentMultiplier.multiplier);
        Assert.Equal(0f, s.GetComboRatio());
        Assert.Contains("skip!", g.Screen());
        // A combo of 35 counts one max combo and adds 600 (690), and the ratio drops back to 0.
        s.Score(new CoreGameTUList { content = { new CoreGameTU(CoreGameTUType.COMBO, 35) } });
        Assert.Equal(1, s.CumulMaxCombos);
        Assert.Equal(690, g.Score);
        Assert.Equal(0f, s.GetComboRatio());
        g.Run("frames 1");
        Assert.Equal(106, g.Saved.inventory.GetCount(CURRENCY));
        // The expected sum is three times 15 plus 90, with the 3 in a row text shown.
        g.Run("contact 0_*/Bubble(Clone) Hull trigger enter;contact 1_*/Coin(Clone) Hull trigger enter;contact 3_*/Bubble(Clone) Hull trigger enter;frames 1");
        Assert.Equal(690 + 3 * 15 + 90, g.Score);
        Assert.Contains("3 in a row !", g.Screen());
        g.Die();
        // After death, Score returns null.
        Assert.Null(s.Score("near"));
    }

    [Fact]
    public void PoolReleasesNestedContentAndReusesIt()
    {
        using var g = new Game(save: Game.Save()).Play().Seed(1);
        var bubble = g.H.Find("0_*/Bubble(Clone)").GetComponent<Pickup>();
        // After 20 frames, the picked bubble is inactive and parented to Pools, while IsActive
        // still reports true.
        g.Run("contact 0_*/Bubble(Clone) Hull trigger enter;frames 20");
        Transform pools = bubble.transform.parent;
        Assert.True(pools.name == "Pools" && !bubble.gameObject.activeSelf && bubble.IsActive());
        var logs = g.S.Core.GetComponentsInChildren<Obstacle>().Where(o => o.name == "Log(Clone)").ToList();
        Assert.NotEmpty(logs);
        // Restarting returns every log and its branches to Pools.
        g.Die().Run("send GameOver Restart");
        Assert.All(logs, log => Assert.Equal(pools, log.transform.parent));
        Assert.All(pools.GetComponentsInChildren<Obstacle>(true).Where(o => o.name == "Branch(Clone)"), b => Assert.Equal(pools, b.transform.parent));
        g.Run("frames 2").Begin();
        // The next run reuses the same log objects, compared by instance ID. All obstacle
        // colliders are on again, the pickups are active, and the pooled bubble scores 5 again.
        var reused = g.S.Core.GetComponentsInChildren<Obstacle>().Where(o => o.name == "Log(Clone)").ToList();
        Assert.Equal(logs.OrderBy(l => l.GetInstanceID()), reused.OrderBy(l => l.GetInstanceID()));
        Assert.All(reused, log => Assert.InRange(log.GetComponentsInChildren<Obstacle>().Length - 1, 1, 2));
        Assert.All(g.S.Core.GetComponentsInChildren<Obstacle>(), o => Assert.True(o.GetComponent<Collider>().enabled));
        var bubbles = g.S.Core.GetComponentsInChildren<Pickup>().Where(p => p.name == "Bubble(Clone)").ToList();
        Assert.Contains(bubble, bubbles);
        Assert.All(bubbles, b => Assert.True(b.IsActive()));
        int score = g.Score;
        g.Run("contact 0_*/Bubble(Clone) Hull trigger enter;frames 1");
        Assert.Equal(score + 5, g.Score);
    }

    [Fact]
    public void PlayerDataIsSavedAndLoadedAndBetaNeedsNoFinalSave()
    {
        // A run, French and music off are saved, then loaded by a second Game in the same folder
        // that also has a beta file.
        using var g = new Game(save: Game.Save()).Play().Die().Run("send GameOver Quit;send MainMenu ShowSettings;send Settings ToggleLang;frames 1");
        g.S.UI.GetComponentInChildren<UISettings>().musicToggle.isOn = false;
        string saved = JsonUtility.ToJson(g.Data);
        using var again = new Game(beta: true, dir: g.Dir);
        // When a final save exists, the beta file gives neither beta status nor the popup.
        Assert.Equal(saved, JsonUtility.ToJson(again.Data));
        Assert.False(again.Data.wasBetaTester || again.Shown(again.S.UI.betaPopup));
        Assert.True(again.S.Root.GetComponentInChildren<KayakAudioManager>().GetComponent<AudioSource>().mute);
        Assert.Equal(SystemLanguage.French, again.S.Root.GetComponentInChildren<Common.LocalizationManager>().CurrentLocale.language);
        // With no saves there is no beta status; with only the beta file, the player is a beta
        // tester.
        using var fresh = new Game();
        Assert.False(fresh.Data.wasBetaTester);
        using var beta = new Game(beta: true);
        Assert.True(beta.Data.wasBetaTester);
    }

    [Fact]
    public void RunsConvertToCoinsAndKeepTheBestScore()
    {
        // A score of 25 (tile 0, bubble, tile 1) gives 2 coins (102). The second run's score of 10
        // gives 1 more, for 35 cumulated score and 3 cumulated coins.
        using var g = new Game(save: Game.Save()).Play().Run("contact Bubble(Clone) Hull trigger enter").Enter(1).Die();
        Assert.Equal(102, g.Stored(CURRENCY));
        g.Run("send GameOver Restart;frames 1").Begin().Die();
        var saved = g.Saved.inventory;
        Assert.Equal(103, saved.GetCount(CURRENCY));
        Assert.Equal(25, saved.GetCount(BEST_SCORE_DEFAULT));
        Assert.Equal(0, saved.GetCount(BEST_SCORE_CREDITS));
        Assert.Equal(2, saved.GetCount(STAT_CUMUL_GAMES));
        Assert.Equal(35, saved.GetCount(STAT_CUMUL_SCORE));
        Assert.Equal(3, saved.GetCount(STAT_CUMUL_CURRENCY));
        // A credits run that reaches tile 1 scores 20. It is kept as the credits best without
        // touching the default 25.
        g.Run("send GameOver Quit;send MainMenu ShowSettings;send Settings Credits;frames 2").Begin().Enter(1).Die().Run("frames 40");
        Assert.Equal(20, g.Stored(BEST_SCORE_CREDITS));
        Assert.Equal(25, g.Stored(BEST_SCORE_DEFAULT));
        Assert.Contains("BestScore: 20", g.Screen());
    }

    [Fact]
    public void ReviveIsRefusedWithoutTheCostTwiceOrInTheCredits()
    {
        // 40 coins are below the 50 cost, so there is no revive panel and the request is refused.
        // The run still earns one coin (41).
        using (var g = new Game(save: Game.Save(40)).Play().Die())
        {
            Assert.False(g.Active("RevivePanel"));
            g.Run("send GameOver Revive;frames 2");
            Assert.True(g.Shown(g.S.UI.gameOver));
            Assert.Equal(41, g.Stored(CURRENCY));
        }
        // One revive per run: a second death offers none, and revivedCount stays at 1.
        using (var g = new Game(save: Game.Save(500)).Play().Die().Run("send GameOver Revive;frames 2").Begin().Die())
        {
            Assert.False(g.Active("RevivePanel"));
            g.Run("send GameOver Revive;frames 2");
            Assert.True(g.Shown(g.S.UI.gameOver) && !g.State.alive);
            Assert.Equal(1, g.State.revivedCount);
        }
        // Credits runs never revive.
        using (var g = new Game(save: Game.Save(500)).Run("send MainMenu ShowSettings;send Settings Credits;frames 2").Begin().Die())
        {
            g.Run("send GameOver Revive;frames 2");
            Assert.Equal(0, g.State.revivedCount);
        }
    }

    [Fact]
    public void RateIsAskedAfterThreeGamesThenEveryFiveUntilRated()
    {
        // Games are counted from the first death. The popup is expected at game 3 (answered Later)
        // and game 8 (answered Rate). The menu's rate button shows from game 3 until the rating.
        using var g = new Game(save: Game.Save()).Play().Die();
        var rate = g.S.UI.GetComponentInChildren<UIRate>(true);
        var asked = new List<int>();
        var button = new List<bool>();
        for (int game = 1; game <= 14; game++)
        {
            if (g.Shown(rate))
            {
                asked.Add(game);
                g.Run(game == 8 ? "send Rate Rate" : "send Rate Later");
            }
            g.Run("send GameOver Quit;frames 1");
            button.Add(g.Active("RateButton"));
            g.Run("send MainMenu Go;frames 2").Begin().Die();
        }
        Assert.Equal(new[] { 3, 8 }, asked);
        Assert.Equal(Enumerable.Range(1, 14).Select(i => i >= 3 && i < 8), button);
        // Sending Rate to the menu still opens the store, making two OpenURL lines in total.
        g.Run("send GameOver Quit;send MainMenu Rate");
        Assert.Equal(2, g.LogCount("OpenURL"));
    }

    [Fact]
    public void PauseKeepsTheSpeedAndTheCountdownCanBeInterrupted()
    {
        using var g = new Game(save: Game.Save()).Play();
        // Riding to tile 6 sets the Hard speed of 1.2, so the resume can be checked against it.
        Ride(g, 6);
        // Pausing and resuming starts the countdown. 61 frames later it shows 2, and time is still
        // stopped.
        g.Run("send InGame PauseClicked;frames 1;send InGame PauseClicked;frames 61");
        Assert.Contains("Countdown: 2", g.Screen());
        Assert.Equal(0f, Time.timeScale);
        // Pausing during the countdown returns to the pause menu.
        g.Run("send InGame PauseClicked;frames 1");
        Assert.True(g.S.Core.IsPaused() && !g.S.Core.IsResuming() && g.Shown(g.S.UI.pause));
        // Resume restores 1.2, not 1.
        g.Run("send Pause Resume;frames 200");
        Assert.Equal(1.2f, Time.timeScale);
        // An application pause also opens the pause menu.
        g.Run("send CoreGame OnApplicationPause true;frames 1");
        Assert.True(g.Shown(g.S.UI.pause) && Time.timeScale == 0f);
        // After death the pause button does nothing, and time stays at 0.5.
        g.Run("send Pause Resume;frames 200").Die().Run("send InGame PauseClicked;frames 1");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(g.Shown(g.S.UI.pause));
    }

    [Fact]
    public void TutorialStepsWaitForTheirTriggerAndBlockInput()
    {
        using var g = new Game().Play();
        var tuto = g.S.Meta.Tuto;
        // A key that is not the current step's is ignored entirely, with no paddle sound. Left
        // does nothing at step 0, Right moves to step 1, and a second Right is ignored.
        string[] steps = { "LeftArrow", "RightArrow", "RightArrow", "LeftArrow", "LeftArrow" };
        int[] stepAfter = { 0, 1, 1, 2, 2 }, sounds = { 0, 1, 1, 2, 2 };
        for (int i = 0; i < steps.Length; i++)
        {
            g.Run($"key down {steps[i]};frames 1;key up {steps[i]};frames 1");
            Assert.Equal(stepAfter[i], tuto.CurrentStepIdx);
            Assert.Equal(sounds[i], g.LogCount("play paddle"));
        }
        // Step 2 stops time. 60 frames do not leave it, but 125 do, after which a left paddle
        // reaches step 3 with a third sound. Entering tile 1 does not advance it.
        Assert.Equal(0f, Time.timeScale);
        g.Run("frames 60");
        Assert.Equal(2, tuto.CurrentStepIdx);
        g.Run("frames 65;key down LeftArrow;frames 1;key up LeftArrow;frames 1");
        Assert.Equal(3, tuto.CurrentStepIdx);
        Assert.Equal(3, g.LogCount("play paddle"));
        g.Enter(1);
        Assert.Equal(3, tuto.CurrentStepIdx);
    }

    [Fact]
    public void BackKeyWalksThePopupStack()
    {
        // Escape on the beta popup closes it without the gift, so the coins stay at 100.
        using var g = new Game(beta: true).Run(Esc);
        Assert.False(g.Shown(g.S.UI.betaPopup));
        Assert.Equal(100, g.Stored(CURRENCY));
        var settings = g.S.UI.GetComponentInChildren<UISettings>(true);
        var help = g.S.UI.GetComponentInChildren<UIHelp>(true);
        // Escape closes only the top popup: first help, then settings. A further press leaves the
        // main menu shown.
        g.Run("send MainMenu ShowSettings;send Settings ShowHelp;frames 1", Esc);
        Assert.True(g.Shown(settings) && !g.Shown(help));
        g.Run(Esc, Esc);
        Assert.True(!g.Shown(settings) && g.Shown(g.S.UI.mainMenu));
        // In a run, Escape pauses. From pause, settings close first, and the next Escape resumes
        // into the countdown.
        g.Play().Run(Esc);
        Assert.True(g.Shown(g.S.UI.pause) && g.S.Core.IsPaused());
        g.Run("send Pause ShowSettings;frames 1", Esc);
        Assert.True(!g.Shown(settings) && g.Shown(g.S.UI.pause));
        g.Run(Esc);
        Assert.True(!g.Shown(g.S.UI.pause) && g.S.Core.IsResuming());
    }
}
