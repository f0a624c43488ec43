/*
 * Each test builds one or more Game instances and drives them with host lines such as send,
 * contact, key, mouse, touch, gui and frames. It then checks the screen text, the captured log
 * lines, scene objects, Time.timeScale and the save file on disk. Tests that hand one Game's
 * folder to a second check what survives a restart. Game.Save gives a save with the tutorial done,
 * so most tests skip it; those that pass no save start as a new player.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerStoredTUType;

// One test per job of the game, through the example's scene and host actions.
public class JobTests
{
    [Fact]
    public void StartCreatesOrLoadsThePlayerData()
    {
        // With no save at all, the first start is expected to create one holding 100 coins and a
        // best score of 0.
        using (var g = new Game().Run("frames 40"))
        {
            Assert.Contains("BestScore: 0", g.Screen());
            Assert.Contains("Coins: 100", g.Screen());
            Assert.Equal(100, g.Saved.inventory.GetCount(CURRENCY));
            Assert.Contains("[Audio] play menu_music on Audio", g.Log);
        }
        // An existing save is loaded instead, so its 321 coins and best score of 77 show on the
        // menu.
        var save = Game.Save(321);
        save.inventory.SetCount(BEST_SCORE_DEFAULT, 77);
        using (var g = new Game(save: save).Run("frames 40"))
        {
            Assert.Contains("BestScore: 77", g.Screen());
            Assert.Contains("Coins: 321", g.Screen());
        }
    }

    [Fact]
    public void BetaGiftIsGivenOnce()
    {
        // The beta flag writes a beta save. The popup is already shown because the constructor ran
        // a frame.
        using var g = new Game(beta: true);
        Assert.True(g.Shown(g.S.UI.betaPopup));
        g.Run("send BetaPopup Accept;frames 1");
        Assert.False(g.Shown(g.S.UI.betaPopup));
        // Accepting adds the gift to the 100 starting coins, giving 600 in the saved file with the
        // gift flag set.
        Assert.Equal(600, g.Saved.inventory.GetCount(CURRENCY));
        Assert.True(g.Saved.betaTestGiftGiven);
        // Same folder again: the saved flag stops a second gift, and the coins stay at 600.
        using var again = new Game(beta: true, dir: g.Dir);
        Assert.False(again.Shown(again.S.UI.betaPopup));
        Assert.Equal(600, again.Stored(CURRENCY));
    }

    [Fact]
    public void GoStartsTheRunAndTilesFollowTheKayak()
    {
        // Only Go, without Begin's contacts: the run starts, but the pickup scorer stays off until
        // the intro ends.
        using var g = new Game(save: Game.Save()).Run("send MainMenu Go;frames 2");
        Assert.True(g.Shown(g.S.UI.ingame));
        Assert.False(g.Shown(g.S.UI.mainMenu));
        Assert.True(g.S.Core.playing);
        Assert.Contains("[Animator] Kayak(Clone) Start", g.Log);
        Assert.False(g.Kayak.GetComponent<PickupScorer>().enabled);
        g.Play();
        Assert.True(g.Kayak.GetComponent<PickupScorer>().enabled);
        // Tiles 0 to 3 exist at the start. After entering tile 2, tiles 1 to 5 remain: tile 0 was
        // dropped and tiles 4 and 5 were added.
        Assert.Equal(new[] { 0, 1, 2, 3 }, g.Tiles.Select(t => t.Index));
        g.Enter(1).Enter(2);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, g.Tiles.Select(t => t.Index));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PaddleTurnsTheKayak()
    {
        using var g = new Game(save: Game.Save()).Play();
        var body = g.Kayak.GetComponent<Rigidbody>();
        // The right arrow is expected to give a yaw spin above 1 and one paddle sound within two
        // frames.
        g.Run("key down RightArrow;frames 2");
        Assert.True(body.angularVelocity.y > 1);
        Assert.Equal(1, g.LogCount("[Audio] play paddle"));
        g.Run("key up RightArrow;frames 1");
        Assert.Contains("[Particles] play Splash(Clone)", g.Log);
        // After 60 frames a baseline is read. The press at x=100 must then lower the yaw speed by
        // more than 1 and add the second paddle sound.
        g.Run("frames 60");
        float before = body.angularVelocity.y;
        g.Run("mouse down 100 300;frames 2");
        Assert.True(body.angularVelocity.y < before - 1);
        Assert.Equal(2, g.LogCount("[Audio] play paddle"));
        // A press at (1230, 670) adds no paddle sound.
        g.Run("mouse up 100 300;frames 1;mouse down 1230 670;frames 1;mouse up 1230 670;frames 1");
        Assert.Equal(2, g.LogCount("[Audio] play paddle"));
        // On Android, one Began touch paddles once.
        using var phone = new Game(RuntimePlatform.Android, Game.Save()).Play().Run("touch Began 1000 300;frames 1");
        Assert.Equal(1, phone.LogCount("[Audio] play paddle"));
    }

    [Fact]
    public void WaterZonesPushTheKayak()
    {
        using var g = new Game(save: Game.Save()).Play();
        var water = g.Kayak.GetComponent<WaterZoneHandler>();
        // After Play, the kayak is in tile 0's water, whose current pushes with force 1 along z.
        Assert.True(water.IsInWater);
        Assert.Equal(1f, water.CurrentForce.z, 3);
        // Leaving the water clears the force entirely.
        g.Run("contact 0_*/Water Hull trigger exit;frames 2");
        Assert.False(water.IsInWater);
        Assert.Equal(0f, water.CurrentForce.magnitude);
        // Touching tile 6's current zone together with tile 3's water gives a force of magnitude
        // 2, and the speed then grows over five frames.
        g.Enter(1).Enter(2).Enter(3).Run("contact 6_*/CurrentZone Hull trigger enter;contact 3_*/Water Hull trigger enter;frames 2");
        Assert.True(water.IsInWater);
        Assert.Equal(2f, water.CurrentForce.magnitude, 3);
        float speed = g.Kayak.GetComponent<Rigidbody>().velocity.magnitude;
        g.Run("frames 5");
        Assert.True(g.Kayak.GetComponent<Rigidbody>().velocity.magnitude > speed);
    }

    [Fact]
    public void ScoreFromTilesPickupsNearAndAir()
    {
        // Entering tile 0 has already scored 10.
        using var g = new Game(save: Game.Save()).Play();
        Assert.Equal(10, g.Score);
        g.Run("contact Bubble(Clone) Hull trigger enter;frames 1");
        Assert.Equal(15, g.Score);
        Assert.Contains("ScorePop(Clone): +5", g.Screen());
        // Tile 1 and its coin add 15 together (30 in all). The coin also raises the saved coins
        // from 100 to 101.
        g.Enter(1).Run("contact 1_*/Coin(Clone) Hull trigger enter;frames 1");
        Assert.Equal(30, g.Score);
        Assert.Equal(101, g.Saved.inventory.GetCount(CURRENCY));
        // A near pass, entered and then left, adds 20 (50 in all) and shows near!.
        g.Run("contact Rock(Clone) Nearby collision enter;contact Rock(Clone) Nearby collision exit;frames 1");
        Assert.Equal(50, g.Score);
        Assert.Contains("near!", g.Screen());
        // Out of the water, three 80-degree turns one frame apart make 240 degrees. Back in water,
        // the expected result is 180 scored degrees and a score of 100.
        g.Run("contact 0_*/Water Hull trigger exit;frames 2");
        for (int i = 0; i < 3; i++)
        {
            g.Kayak.transform.Rotate(Vector3.up, 80);
            g.Run("frames 1");
        }
        g.Run("contact 1_*/Water Hull trigger enter;frames 2");
        Assert.Equal(100, g.Score);
        Assert.Equal(180, g.Kayak.GetComponent<AirScorer>().CumulatedScoredRotation);
        g.S.Core.CheatMaxCombo();
        Assert.Contains("ScorePop(Clone): +600", g.Screen());
    }

    [Fact]
    public void DeathEndsTheRunIntoGameOver()
    {
        // A score of 15 (tile 0 plus a bubble) is expected at game over, and the death slows time
        // to 0.5.
        using var g = new Game(RuntimePlatform.Android, Game.Save()).Play().Run("contact Bubble(Clone) Hull trigger enter").Die().Run("frames 40");
        Assert.False(g.State.alive);
        Assert.True(g.Shown(g.S.UI.gameOver));
        Assert.Equal(0.5f, Time.timeScale);
        var saved = g.Saved.inventory;
        // 15 becomes the best score, the coin is saved (101) and one game is counted. On Android,
        // the score and the first-game achievement are sent to Play Games.
        Assert.Equal(15, saved.GetCount(BEST_SCORE_DEFAULT));
        Assert.Equal(101, saved.GetCount(CURRENCY));
        Assert.Equal(1, saved.GetCount(STAT_CUMUL_GAMES));
        Assert.Contains("CoinsEarned: 1", g.Screen());
        Assert.Contains("[PlayGames] ReportScore 15 to board_main", g.Log);
        Assert.Contains("[PlayGames] ReportProgress first_game 100", g.Log);
    }

    [Fact]
    public void ReviveAtTheLastCheckpoint()
    {
        // After four tiles are entered, the level up to index 6 is recorded so it can be compared
        // after the revive.
        using var g = new Game(save: Game.Save()).Play().Enter(1).Enter(2).Enter(3).Enter(4);
        string ahead = Game.Describe(g.Tiles.Where(t => t.Index <= 6));
        g.Die();
        // A death in tile 4 is expected to keep 3 as the last checkpoint.
        Assert.Equal(3, g.Kayak.TileHandler.LastCheckPointIndex);
        Assert.True(g.Active("RevivePanel"));
        int coins = g.Stored(CURRENCY);
        g.Run("send GameOver Revive;frames 2");
        // A revive costs 50 coins.
        Assert.Equal(coins - 50, g.Stored(CURRENCY));
        Assert.True(g.State.alive && g.S.Core.playing);
        Assert.Equal(1, g.State.revivedCount);
        Assert.True(g.Shown(g.S.UI.ingame) && !g.Shown(g.S.UI.gameOver));
        // The revive places two Revive tiles and a Calm tile in front, starting at index 1. After
        // three of them are entered, the level from index 3 must match the one the kayak died in.
        Assert.Equal(new[] { "Revive", "Revive", "Calm" }, g.Tiles.Take(3).Select(t => t.TileDef.name));
        Assert.Equal(1, g.Tiles[0].Index);
        g.Enter(1).Enter(2).Enter(3);
        Assert.Equal(ahead, Game.Describe(g.Tiles.Where(t => t.Index >= 3)));
    }

    [Fact]
    public void PauseResumeRestartQuit()
    {
        // Pause stops time. Resume starts a countdown while time is still 0, and 180 frames later
        // time is back at 1.
        using var g = new Game(save: Game.Save()).Play().Run("send InGame PauseClicked;frames 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(g.Shown(g.S.UI.pause));
        g.Run("send Pause Resume;frames 1");
        Assert.False(g.Shown(g.S.UI.pause));
        Assert.Contains("Countdown: 3", g.Screen());
        Assert.Equal(0f, Time.timeScale);
        g.Run("frames 180");
        Assert.Equal(1f, Time.timeScale);
        // Restart is expected to destroy the old kayak (Unity's == null holds for destroyed
        // objects) and play again at normal speed.
        var kayak = g.Kayak;
        g.Run("send InGame PauseClicked;send Pause Restart;frames 2");
        Assert.True(kayak == null && g.S.Core.playing && Time.timeScale == 1f);
        Assert.True(g.Shown(g.S.UI.ingame) && !g.Shown(g.S.UI.pause));
        g.Run("send InGame PauseClicked;send Pause Quit;frames 2");
        Assert.True(g.Shown(g.S.UI.mainMenu) && !g.Shown(g.S.UI.ingame) && !g.Shown(g.S.UI.pause));
        Assert.False(g.S.Core.playing);
    }

    [Fact]
    public void SettingsSwitchesLanguageAndLinks()
    {
        using var g = new Game(save: Game.Save()).Run("send MainMenu ShowSettings;frames 2");
        var settings = g.S.UI.GetComponentInChildren<UISettings>();
        Assert.Contains("Version: ", g.Screen());
        Assert.Contains("CreditsNoScore: Play the credits!", g.Screen());
        // The toggles are set directly, and the save file is expected to follow at once, without
        // running a frame.
        settings.sfxToggle.isOn = false;
        Assert.False(g.Saved.sfxEnabled);
        settings.musicToggle.isOn = false;
        Assert.False(g.Saved.musicEnabled);
        Assert.True(g.S.Root.GetComponentInChildren<KayakAudioManager>().GetComponent<AudioSource>().mute);
        // The language toggle switches to French, which shows in the icon and in the other
        // language's label, now written in French.
        g.Run("send Settings ToggleLang;frames 1");
        Assert.Equal(SystemLanguage.French, g.Saved.forcedLanguage);
        Assert.Contains("LangIcon: fr", g.Screen());
        Assert.Contains("Label: Anglais", g.Screen());
        g.Run("send Settings ShowConditions;send Settings ShowHelp;frames 1");
        Assert.Contains("OpenURL https://example.com/kayak/conditions", g.Log);
        Assert.True(g.Shown(g.S.UI.GetComponentInChildren<UIHelp>()));
        // With sfx off, paddling logs no paddle sound.
        g.Play().Run("key down RightArrow;frames 1");
        Assert.Equal(0, g.LogCount("play paddle"));
    }

    [Fact]
    public void FirstRunPlaysTheTutorial()
    {
        // With the editor platform and no save, the first run shows the tutorial.
        using var g = new Game(RuntimePlatform.LinuxEditor).Play();
        Assert.True(g.Shown(g.S.UI.tuto));
        Assert.Contains("Message: Tap right to paddle right", g.Screen());
        // Each step waits for its paddle. After the left paddle, time stops on the pickups
        // picture, and after 125 frames it runs again.
        g.Run("key down RightArrow;frames 1;key up RightArrow;frames 1");
        Assert.Contains("Message: Now paddle left", g.Screen());
        g.Run("key down LeftArrow;frames 1;key up LeftArrow;frames 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Image: tuto_pickups", g.Screen());
        g.Run("frames 125");
        Assert.Equal(1f, Time.timeScale);
        // Entering tile 2 reaches the final message. 125 more frames close the tutorial and save
        // it as done.
        g.Enter(1).Enter(2);
        Assert.Contains("Message: Well done, enjoy the river!", g.Screen());
        g.Run("frames 125");
        Assert.False(g.Shown(g.S.UI.tuto));
        Assert.True(g.Saved.tutoDone);
        // On the editor, the T key starts the tutorial again from its first message.
        g.Run("key down T;key up T;frames 2");
        Assert.True(g.Shown(g.S.UI.tuto));
        Assert.Contains("Message: Tap right to paddle right", g.Screen());
    }

    [Fact]
    public void CreditsRunKeepsItsOwnBestScore()
    {
        // Credits, chosen from settings, load the credits level.
        using var g = new Game(RuntimePlatform.Android, Game.Save()).Run("send MainMenu ShowSettings;send Settings Credits;frames 2");
        Assert.Equal("CreditsLevel", g.S.Core.CurrentLevelDef.name);
        Assert.Contains("Message: Thanks for playing!", g.Screen());
        // A credits death at score 10 goes to the credits best and board, leaving the default best
        // at 0.
        g.Begin().Die().Run("frames 5");
        Assert.Equal(10, g.Saved.inventory.GetCount(BEST_SCORE_CREDITS));
        Assert.Equal(0, g.Saved.inventory.GetCount(BEST_SCORE_DEFAULT));
        Assert.Contains("ReportScore 10 to board_credits", g.Log);
        // StartDefaultTuto switches back to the main level. After quitting, settings show the
        // credits best.
        g.Run("send Game StartDefaultTuto;frames 1");
        Assert.Equal("MainLevel", g.S.Core.CurrentLevelDef.name);
        g.Run("send GameOver Quit;send MainMenu ShowSettings;frames 40");
        Assert.Contains("CreditsBest: 10", g.Screen());
    }

    [Fact]
    public void RatePopupAfterGamesOpensTheStore()
    {
        // No rating popup after games 1 and 2. It shows after the third death, with 3 saved as the
        // last asked count.
        using var g = new Game(save: Game.Save()).Play().Die();
        for (int i = 0; i < 2; i++)
        {
            Assert.False(g.Shown(g.S.UI.GetComponentInChildren<UIRate>(true)));
            g.Run("send GameOver Restart;frames 1").Begin().Die();
        }
        Assert.True(g.Shown(g.S.UI.GetComponentInChildren<UIRate>(true)));
        Assert.Equal(3, g.Saved.lastAskRateGameCount);
        // Rating opens the store page and saves -1, after which the menu's rate button stays
        // hidden.
        g.Run("send Rate Rate;frames 1");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.studio.kayak", g.Log);
        Assert.Equal(-1, g.Saved.lastAskRateGameCount);
        g.Run("send GameOver Quit;frames 1");
        Assert.False(g.Active("RateButton"));
    }

    [Fact]
    public void GameServicesOnAndroid()
    {
        // On Android, the Play Games sign-in happens at start and its icon is shown.
        using var g = new Game(RuntimePlatform.Android, Game.Save());
        Assert.Contains("[PlayGames] Authenticate: signed in", g.Log);
        Assert.True(g.Active("GooglePlayIcon"));
        g.Run("send MainMenu ShowGameService;frames 1");
        var services = g.S.UI.GetComponentInChildren<UIGameService>(true);
        Assert.True(g.Shown(services));
        // All three actions run in one frame. Each is logged, and Logout also closes the panel and
        // signs out.
        g.Run("send GameService ShowLeaderboard;send GameService ShowAchievements;send GameService Logout;frames 1");
        Assert.Contains("[PlayGames] ShowLeaderboardUI board_main", g.Log);
        Assert.Contains("[PlayGames] ShowAchievementsUI", g.Log);
        Assert.Contains("[PlayGames] SignOut", g.Log);
        Assert.False(g.Shown(services));
        Assert.False(g.S.Meta.Social.IsAuthenticated);
    }

    [Fact]
    public void AnalyticsEvents()
    {
        // With no save, the tutorial runs and logs its events; one death and a revive produce the
        // rest.
        using var g = new Game().Play().Die();
        g.Run("send GameOver Revive;frames 2");
        // score=10 and death_tile=Calm come from dying in tile 0 right after Play.
        foreach (string line in new[] { "first_interaction action_id=MainMenu_play", "screen_visit screen_name=InGame", "game_start level_name=MainLevel",
            "tutorial_start tutorial_id=DefaultTuto", "tutorial_step step_index=0 tutorial_id=DefaultTuto", "game_over level_name=MainLevel score=10 death_tile=Calm",
            "screen_visit screen_name=GameOver", "achievement_unlocked achievement_id=first_game", "revive level_name=MainLevel score=10" })
        {
            Assert.Contains("[Analytics] " + line, g.Log);
        }
        // Quitting the run logs the tutorial as complete, and first_interaction stays logged only
        // once.
        g.Run("send InGame PauseClicked;send Pause Quit;frames 1");
        Assert.Contains("[Analytics] tutorial_complete tutorial_id=DefaultTuto", g.Log);
        Assert.Equal(1, g.LogCount("first_interaction"));
    }

    [Fact]
    public void DebugKeysAndPanel()
    {
        // On the editor, G turns god mode on, so Die leaves the kayak alive. M then adds one max
        // combo.
        using var g = new Game(RuntimePlatform.LinuxEditor, Game.Save()).Play().Run("key down G;key up G;frames 1").Die();
        Assert.True(g.State.alive);
        g.Run("key down M;key up M;frames 1");
        Assert.Equal(1, g.Scorer.CumulMaxCombos);
        // The debug panel's RICH button sets 10000 coins, and the panel shows the current tile.
        g.S.UI.ToggleDebug();
        g.Run("frames 1;gui RICH $-)");
        Assert.Equal(10000, g.Stored(CURRENCY));
        Assert.Contains("Tile : 0 (Calm)", g.Screen());
        // The god mode button turns it off, and Reset data brings the saved coins back to 100.
        g.Run("gui God mode : on;gui Reset data");
        Assert.False(g.State.godMode);
        Assert.Equal(100, g.Saved.inventory.GetCount(CURRENCY));
        var kayak = g.Kayak;
        // NEW (N) starts a new run with a new kayak.
        g.Run("gui NEW (N);frames 1");
        Assert.True(kayak == null && g.S.Core.playing);
    }

    [Fact]
    public void TestLevelStartsAtOnce()
    {
        // The test level starts playing by itself, without the tutorial.
        using var g = new Game(testLevel: true).Run("frames 2");
        Assert.True(g.S.Core.playing);
        Assert.True(g.Shown(g.S.UI.ingame));
        Assert.False(g.Shown(g.S.UI.tuto));
    }

    [Fact]
    public void LevelDesignTools()
    {
        using var g = new Game(RuntimePlatform.LinuxEditor);
        var design = g.S.Sandbox.GetComponentInChildren<TileDesign>(true);
        // After two regenerations with the same seed, the counts still fit one generation: one or
        // two spawnables and exactly one pickup.
        design.Regenerate(new System.Random(1));
        design.Regenerate(new System.Random(1));
        var made = design.generatedRoot.GetComponentsInChildren<RandomSpawnable>(true);
        Assert.InRange(made.Length, 1, 2);
        Assert.Single(design.generatedRoot.GetComponentsInChildren<Pickup>(true));
        var group = g.S.Sandbox.GetComponentInChildren<RandomSpawnerGroup>(true);
        // After two RespawnAll calls, two to four logs remain under Spawned.
        group.RespawnAll();
        group.RespawnAll();
        g.Run("frames 1");
        var spawned = g.H.Find("SpawnerGroup/Spawned").transform;
        Assert.InRange(spawned.childCount, 2, 4);
        Assert.All(spawned.Cast<Transform>(), t => Assert.Equal("Log(Clone)", t.name));
        var section = g.S.Sandbox.GetComponentInChildren<SectionDesign>(true);
        section.Clean();
        Assert.Equal(0, section.transform.childCount);
        // Outside the editor, the sandbox is absent.
        using var player = new Game();
        Assert.True(player.S.Sandbox == null);
    }

    [Fact]
    public void LevelContentIsSpawnedAndReleasedWithItsTile()
    {
        // Seed 1 fixes the level. Tile 2 must hold one or two spawnables within x -4..4, z 6..18,
        // scale 1..1.5 and yaw 0..180. At least one must be a log carrying one or two obstacles
        // besides its own.
        using var g = new Game(save: Game.Save()).Play().Seed(1);
        var bend = g.Tiles[2].SpawnedContent.GetComponentsInChildren<RandomSpawnable>().Where(o => o.transform.parent == g.Tiles[2].SpawnedContent).ToArray();
        Assert.InRange(bend.Length, 1, 2);
        foreach (var o in bend)
        {
            Assert.InRange(o.transform.localPosition.x, -4f, 4f);
            Assert.InRange(o.transform.localPosition.z, 6f, 18f);
            Assert.InRange(o.transform.localScale.x, 1f, 1.5f);
            Assert.InRange(o.transform.localEulerAngles.y, 0f, 180f);
            if (o.name == "Log(Clone)") Assert.InRange(o.GetComponentsInChildren<Obstacle>().Length - 1, 1, 2);
        }
        Assert.Contains(bend, o => o.name == "Log(Clone)");
        g.Enter(1).Enter(2).Enter(3).Run("frames 1");
        // Tile 6 holds two or three obstacles, a current scaled (6, 1, 10) and one triggerable
        // animation.
        var rapids = g.Tiles.Single(t => t.Index == 6).SpawnedContent;
        Assert.InRange(rapids.GetComponentsInChildren<Obstacle>().Count(o => o.transform.parent == rapids), 2, 3);
        Assert.Equal(new Vector3(6, 1, 10), rapids.GetComponentInChildren<WaterCurrent>().transform.localScale);
        Assert.Single(rapids.GetComponentsInChildren<TriggerableAnimation>());
        // Once tile 3 falls behind, its bubble is disabled and moved under Pools.
        var bubble = g.Tiles.Single(t => t.Index == 3).GetComponentInChildren<Pickup>();
        Assert.True(bubble.IsActive());
        g.Enter(4).Enter(5).Run("frames 1");
        Assert.False(bubble.gameObject.activeSelf);
        Assert.Equal("Pools", bubble.transform.parent.name);
    }

    [Fact]
    public void Effects()
    {
        using var g = new Game(save: Game.Save()).Play().Enter(1).Run("frames 60");
        // After 60 frames in tile 1, the camera's yaw lies between 10 and 20 degrees.
        Assert.InRange(g.S.Core.GetComponentInChildren<KayakCamFollower>().transform.eulerAngles.y, 10f, 20f);
        // Triggering the bridge plays its effect and sound and turns off its own collider and the
        // gate's, while the bars stay solid.
        g.Enter(2).Enter(3).Run("send Bridge(Clone) Trigger;contact Bridge(Clone) Hull trigger enter;contact Gate Hull trigger enter;frames 1");
        Assert.Contains("[Animator] BridgeFX(Clone) Play", g.Log);
        Assert.Contains("[Audio] play BridgeFX", g.Log);
        Assert.Contains("[Animator] Bridge(Clone) Trigger", g.Log);
        var bridge = g.H.Find("Bridge(Clone)");
        Assert.False(bridge.GetComponent<BoxCollider>().enabled);
        Assert.True(g.H.Find("Bridge(Clone)/Bars").GetComponent<BoxCollider>().enabled);
        Assert.False(g.H.Find("Bridge(Clone)/Gate").GetComponent<SphereCollider>().enabled);
        var rock = g.H.Find("Rock(Clone)");
        // The rock hit turns off the rock's collider, shakes the camera and plays the death
        // effect.
        g.Die();
        Assert.False(rock.GetComponent<BoxCollider>().enabled);
        Assert.Contains("[Animator] CamFollower(Clone) Shake", g.Log);
        Assert.Contains("[Particles] play DieFX(Clone)", g.Log);
    }
}
