/*
 * Runs the meta layer around the core game. Start picks a test level if a TestLevelOnStart object
 * exists, otherwise the default level and tutorial, warms it up and wires the end-of-game and
 * end-of-tutorial listeners. Warmup, Go, Restart and Revive drive CoreGameController and
 * TutoController with a seed, and PostStart hooks the kayak's Scorer so in-game scores are
 * converted live into stored rewards. PlayerData is loaded lazily from JSON saves. Scores, stats,
 * beta gifts, revive costs and rating prompts change it and save it, and onPlayerDataUpdated
 * notifies listeners after loads and bulk changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MetaGameController : MonoBehaviour
{
    /// <summary>
    /// The beta file is only read, to detect earlier players, while every save goes to the final
    /// path.
    /// </summary>
    static public readonly string playerDataBetaPath = "playerData.json";
    static public readonly string playerDataFinalPath = "playerDataFinal.json";

    [SerializeField]
    GameObject sandbox;

    [SerializeField]
    private MetaDef metaDef;

    [SerializeField]
    private LevelDef defaultLevel;

    [SerializeField]
    private TutoDef defaultTuto;

    [SerializeField]
    private TutoDef creditsTuto;

    [SerializeField]
    private CoreGameController coreGame;
    public CoreGameController CoreGame { get => coreGame; }

    [SerializeField]
    private TutoController tutoController;
    public TutoController Tuto { get => tutoController; }

    [SerializeField]
    private SocialController socialController;
    public SocialController Social { get => socialController; }

    [SerializeField]
    private KayakAudioManager audioManager;

    private LevelDef lastDef;

    [SerializeField]
    private LevelDef testDef;

    [SerializeField]
    private int seed;

    [SerializeField]
    private bool forcedSeed;

    public UnityEvent onPlayerDataUpdated = new UnityEvent();

    public UnityEvent onGameExited = new UnityEvent();

    PlayerStoredData playerData;
    /// <summary>
    /// Lazy load: the first read loads or creates the save, so any member touching PlayerData may
    /// hit storage.
    /// </summary>
    public PlayerStoredData PlayerData {
        get
        {
            if (playerData == null)
            {
                playerData = LoadPlayerData();
            }
            return playerData;
        }
        private set => playerData = value;
    }

    private void CleanSandbox()
    {
        // In the editor the sandbox is only deactivated. In builds its children and the sandbox
        // itself are destroyed.
        if (sandbox != null)
        {
            sandbox.SetActive(false);
            if (!Application.isEditor)
            {
                foreach (Transform child in sandbox.transform)
                {
                    Destroy(child.gameObject);
                }
                Destroy(sandbox.gameObject);
            }
        }
    }

    public bool ShouldGiveBetaGift()
    {
        // AcceptBetaGift sets the given flag, so once the gift is added this returns false for
        // that save.
        return PlayerData.wasBetaTester && !PlayerData.betaTestGiftGiven;
    }

    public void AcceptBetaGift()
    {
        if (ShouldGiveBetaGift())
        {
            PlayerData.inventory.AddRewards(metaDef.betaGifts);
            PlayerData.betaTestGiftGiven = true;
            onPlayerDataUpdated.Invoke();
            SavePlayerData();
        }
    }

    void Start()
    {
        Screen.orientation = ScreenOrientation.Landscape;
        Screen.orientation = ScreenOrientation.AutoRotation;
        Application.targetFrameRate = 60;

        // Warmup below draws another seed through GenerateNewSeed.
        seed = new System.Random().Next();

        CleanSandbox();

        // A TestLevelOnStart object in the scene overrides the default level, and its object is
        // destroyed once read.
        TestLevelOnStart testLevel = FindObjectOfType<TestLevelOnStart>();
        if (testLevel != null)
        {
            testDef = testLevel.levelDef;

            Destroy(testLevel.gameObject);
        }

        var useTest = testDef != null;
        var def = useTest ? testDef : defaultLevel;
        // Test runs get no tutorial and start at once. The default level is only warmed up and
        // waits for Go.
        var tuto = useTest ? null : defaultTuto;

        Warmup(def, tuto);

        if (useTest)
        {
            Go();
        }

        // Cleared so the test level is used for this first start only.
        testDef = null;

        coreGame.onGameEnded.AddListener(OnCoreGameEnded);
        tutoController.onTutoEnd.AddListener(OnTutoEnd);

        audioManager.PlayMenuMusic();
    }

    PlayerStoredData LoadPlayerData()
    {
        // A missing final save is treated as a new player: initial data is created, and an
        // existing beta save marks the player for the beta gift.
        if (!PersitantDataUtils.LoadData<PlayerStoredData>(playerDataFinalPath, out var data))
        {
            data = GetInitialPlayerData();

            // detect if we have player save from earlier beta gameplay
            if (PersitantDataUtils.LoadData<PlayerStoredData>(playerDataBetaPath, out var betaData))
            {
                data.wasBetaTester = true;
                data.betaTestGiftGiven = false;
            }

            // Assigned before SavePlayerData because that reads the PlayerData getter, which would
            // otherwise call LoadPlayerData again.
            playerData = data;
            SavePlayerData();
        }

        playerData = data;
        // Raised on every load, including a first lazy read triggered by any getter.
        onPlayerDataUpdated.Invoke();

        return data;
    }

    PlayerStoredData GetInitialPlayerData()
    {
        var data = new PlayerStoredData();
        data.inventory.AddRewards(metaDef.initialInventory);
        return data;
    }

    void Update()
    {
        // Debug keys are read only inside the editor.
        if (Application.isEditor)
        {
            UpdateDebugKeys();
        }
    }

    /// <summary>
    /// Once set, scores stop being reported to the leaderboard, and nothing in this class resets
    /// it.
    /// </summary>
    public bool debugWasUsed = false;
    void UpdateDebugKeys()
    {
        if (Input.GetKeyUp(KeyCode.N))
        {
            debugWasUsed = true;
            Restart();
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            debugWasUsed = true;
            Restart(same: true);
        }

        if (Input.GetKeyUp(KeyCode.T))
        {
            debugWasUsed = true;
            StartDefaultTuto();
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            debugWasUsed = true;
            StartCredits();
        }

        if (Input.GetKeyUp(KeyCode.KeypadMinus))
        {
            debugWasUsed = true;
            Revive(-10);
        }

        if (Input.GetKeyUp(KeyCode.R))
        {
            debugWasUsed = true;
            Revive(0);
        }

        if (Input.GetKeyUp(KeyCode.KeypadPlus))
        {
            debugWasUsed = true;
            Revive(10);
        }

        if (Input.GetKeyUp(KeyCode.G))
        {
            debugWasUsed = true;
            coreGame.CheatSwitchGodMode();
        }

        if (Input.GetKeyUp(KeyCode.M))
        {
            debugWasUsed = true;
            coreGame.CheatMaxCombo();
        }
    }

    int GenerateNewSeed()
    {
        seed = new System.Random().Next();
        return seed;
    }

    public void SetTestLevelDef(LevelDef def)
    {
        testDef = def;
    }

    public void Warmup(LevelDef def, TutoDef tuto)
    { 
        lastDef = def;

        coreGame.SetDef(def);

        // The tutorial runs only when one is passed and the save has not marked it done. Start and
        // QuitGame pass the default one.
        bool shouldPlayTuto = tuto != null && !PlayerData.tutoDone;
        if (shouldPlayTuto)
        {
            tutoController.SetTuto(tuto);
            tutoController.WarmupTuto();
        }

        // A fresh seed is drawn on every warm-up, while Restart reuses the field instead.
        coreGame.WarmUp(GenerateNewSeed());
    }

    public void Go()
    {
        coreGame.Go(false);

        // Only a tutorial warmed up by Warmup or Restart is started.
        if (tutoController.WarmedUp)
        {
            tutoController.StartTuto();
        }

        PostStart();
    }

    public void Restart(bool same = false, bool forceTuto = false)
    {
        // The current seed is kept when it is forced from the debug panel or when a same-level
        // restart is asked for.
        if (!forcedSeed && !same)
        {
            GenerateNewSeed();
        }

        // Also re-warms the tutorial while the controller is enabled, so a running tutorial
        // restarts with the level.
        if (tutoController.enabled || forceTuto)
        {
            tutoController.WarmupTuto();
        }

        coreGame.WarmUp(seed);
        Go();
    }

    public void StartDefaultTuto()
    {
        tutoController.SetTuto(defaultTuto);
        Restart(same: false, forceTuto: true);
    }

    public void StartCredits()
    {
        tutoController.SetTuto(creditsTuto);
        Restart(same: false, forceTuto: true);
    }

    void PostStart()
    {
        // Hooks live score conversion to the current kayak's Scorer, if one exists in its
        // children.
        var scorer = coreGame.KayakController.GetComponentInChildren<Scorer>();
        if (scorer)
        {
            scorer.onScore.AddListener(OnScore);
        }
        audioManager.PlayInGameMusic();
    }

    public void OnCoreGameEnded(PlayerGameState playerState)
    {
        ApplyGameState(playerState);
        audioManager.PlayGameOverMusic();
    }

    public void SavePlayerData()
    {
        PersitantDataUtils.SaveData(playerDataFinalPath, PlayerData);
    }

    void OnTutoEnd()
    {
        PlayerData.tutoDone = true;
        SavePlayerData();
    }
    /// <summary>
    /// Every conversion whose source type matches adds its own entry, so one core type can yield
    /// several stored types, and unmatched types yield nothing. Multiplying before dividing keeps
    /// integer precision: 25 units at a 10-to-1 rate give 25 * 1 / 10 = 2.
    /// </summary>
    void ConvertReward(CoreGameTU tu, PlayerStoredTUList toList, List<CoreToMetaConversion> conversions)
    {
        foreach (var conv in conversions)
        {
            var from = conv.from;
            var to = conv.to;

            if (from.type == tu.type)
            {
                int totalAmount = tu.count;
                int finalAmount = totalAmount * to.count / from.count;

                PlayerStoredTU final = new PlayerStoredTU(to.type, finalAmount);

                toList.content.Add(final);
            }
        }
    }

    PlayerStoredTUList ConvertRewards(
        CoreGameTUList coreGameTUList,
        List<CoreToMetaConversion> conversions
        )
    {
        PlayerStoredTUList list = new PlayerStoredTUList();

        foreach (var tu in coreGameTUList.content)
        {
            ConvertReward(tu, list, conversions);
        }
        return list;
    }

    public PlayerStoredTUList GetMetaRewardFromState(PlayerGameState playerState)
    {
        CoreGameTUList coreGameTUList = playerState.inventory.ToList();
        // End-of-game conversions apply to the whole final inventory and are separate from the
        // real-time ones used by OnScore.
        var list = ConvertRewards(coreGameTUList, metaDef.endGameConversion);

        return list;
    }

    public void OnScore(CoreGameTUList rewards)
    {
        var list = ConvertRewards(rewards, metaDef.realTimeConversions);

        // Saves only when a conversion produced something.
        if (list.content.Count > 0)
        { 
            PlayerData.inventory.AddRewards(list);
            SavePlayerData();
        }
    }

    public PlayerStoredTUType GetBestScoreType()
    {
        // The credits level keeps its own best score, apart from the default best.
        if(coreGame.CurrentLevelDef.leaderboardId == LeaderboardAppId.CREDITS)
        {
            return PlayerStoredTUType.BEST_SCORE_CREDITS;
        }

        return PlayerStoredTUType.BEST_SCORE_DEFAULT;
    }

    public void ApplyGameState(PlayerGameState playerState)
    {
        // Order: convert the final inventory, update the best score, add stats, save, notify, then
        // report to the leaderboard.
        var list = GetMetaRewardFromState(playerState);

        PlayerData.inventory.AddRewards(list);

        // score
        var scoreType = GetBestScoreType();
        var maxScore = PlayerData.inventory.GetCount(scoreType);
        var currentScore = playerState.inventory.GetCount(CoreGameTUType.SCORE);
        // The best score only rises, and equal or lower runs leave it unchanged.
        if (currentScore > maxScore)
        {
            PlayerData.inventory.SetCount(scoreType, currentScore);
        }

        // stats
        PlayerData.inventory.AddReward(PlayerStoredTUType.STAT_CUMUL_GAMES, 1);
        PlayerData.inventory.AddReward(PlayerStoredTUType.STAT_CUMUL_SCORE, currentScore);
        // This stat counts only currency from the end-of-game conversion, not currency added in
        // real time by OnScore.
        foreach (var tu in list.content)
        {
            if (tu.type == PlayerStoredTUType.CURRENCY)
            {
                PlayerData.inventory.AddReward(PlayerStoredTUType.STAT_CUMUL_CURRENCY, tu.count);
            }
        }

        // Play time is in whole seconds, truncated, and measured with Time.unscaledTime so time
        // scaling does not shorten it.
        var deltaTime = Time.unscaledTime - playerState.startRealTime;
        PlayerData.inventory.AddReward(PlayerStoredTUType.STAT_CUMUL_TIME, (int)deltaTime);

        // Each optional scorer on the kayak adds its own counter, and a missing scorer adds
        // nothing.
        var airScorer = coreGame.KayakController.GetComponentInChildren<AirScorer>();
        if (airScorer)
        {
            PlayerData.inventory.AddReward(PlayerStoredTUType.STAT_CUMUL_AIR_ROTATION, airScorer.CumulatedScoredRotation);
        }

        var nearScorer = coreGame.KayakController.GetComponentInChildren<NearbyObstacleScorer>();
        if (nearScorer)
        {
            PlayerData.inventory.AddReward(PlayerStoredTUType.STAT_CUMUL_NEAR, nearScorer.ScoredCount);
        }

        var mainScorer = coreGame.KayakController.GetComponentInChildren<Scorer>();
        if (mainScorer)
        {
            PlayerData.inventory.AddReward(PlayerStoredTUType.STAT_CUMUL_COMBO_MAX, mainScorer.CumulMaxCombos);
        }

        SavePlayerData();

        onPlayerDataUpdated.Invoke();

        if (debugWasUsed == false)
        {
            socialController.ReportScoreToLeaderboard(currentScore, coreGame.CurrentLevelDef.leaderboardId);
        }
        
    }

    public void QuitGame()
    {
        audioManager.PlayMenuMusic();
        tutoController.End();
        onGameExited.Invoke();
        // Leaving re-warms the default level and tutorial, so the next Go starts from them.
        Warmup(defaultLevel, defaultTuto);
    }

    public PlayerStoredTU GetReviveCost()
    {
        return metaDef.reviveCost;
    }

    public bool HasReviveCost()
    {
        return PlayerData.inventory.HasCost(GetReviveCost());
    }

    public bool NotAlreadyRevived()
    {
        return coreGame.PlayerState.revivedCount == 0;
    }

    public bool CanRevive()
    {
        // Reviving needs no earlier revive this game, enough stored resources for the cost, and
        // either no active tutorial or one whose def allows it.
        return NotAlreadyRevived() &&
            HasReviveCost() && 
            (Tuto.enabled == false || Tuto.def.canRevive);
    }

    public bool TryRevive()
    {
        if (!CanRevive())
        {
            return false;
        }

        var cost = GetReviveCost();
        // A failed payment leaves the game unrevived even after CanRevive passed.
        if (!PlayerData.inventory.PayCost(cost))
        {
            return false;
        }

        Revive(0);

        return true;
    }

    /// <summary>
    /// The tile offset goes straight to CoreGameController. TryRevive uses 0, and the debug keys
    /// use -10, 0 and +10.
    /// </summary>
    public void Revive(int deltaTileIndex)
    {
        coreGame.Revive(deltaTileIndex);

        PostStart();
    }

    public bool ShoulsAskRate()
    {
        // OpenRateUrl writes -1, so the prompt never returns after the rating page has opened.
        if (PlayerData.lastAskRateGameCount < 0)
        {
            return false;
        }

        var currentGameCount = PlayerData.inventory.GetCount(PlayerStoredTUType.STAT_CUMUL_GAMES);
        int deltaGame = currentGameCount - PlayerData.lastAskRateGameCount;

        // 0 means never asked. Example with first 3 and later 10: the prompt comes at 3 games,
        // OnAskRatePopupOpened stores 3, and the next prompt comes at 13. At 0 the later threshold
        // also applies, so the first prompt comes at whichever threshold is lower.
        if (PlayerData.lastAskRateGameCount == 0 && deltaGame >= metaDef.firstAskRateGamesCount)
        {
            return true;
        }

        if (deltaGame >= metaDef.laterAskRateGamesCount)
        {
            return true;
        }

        return false;
    }

    public bool RateNeeded()
    {
        // True after the popup was shown and before the rating page opened.
        return PlayerData.lastAskRateGameCount > 0;
    }

    public void OnAskRatePopupOpened()
    {
        PlayerData.lastAskRateGameCount = PlayerData.inventory.GetCount(PlayerStoredTUType.STAT_CUMUL_GAMES);
        SavePlayerData();
    }

    public void OpenRateUrl()
    {
        Common.RatingManager.TryOpenRating();
        PlayerData.lastAskRateGameCount = -1;
        SavePlayerData();
    }

    public void DrawDebug()
    {
        // Built with GUILayout calls, so this must run during an OnGUI pass.
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("NEW (N)", GUILayout.Width(80), GUILayout.Height(50)))
        {
            Restart();
        }
        if (GUILayout.Button("SAME (S)", GUILayout.Width(80), GUILayout.Height(50)))
        {
            Restart(same: true);
        }
        if (GUILayout.Button("TUTO (T)", GUILayout.Width(80), GUILayout.Height(50)))
        {
            StartDefaultTuto();
        }
        if (GUILayout.Button("CREDITS (C)", GUILayout.Width(80), GUILayout.Height(50)))
        {
            StartCredits();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("RICH $-)", GUILayout.Width(100), GUILayout.Height(50)))
        {
            // These buttons change stored currency without saving.
            PlayerData.inventory.SetCount(PlayerStoredTUType.CURRENCY, 10000);
        }
        if (GUILayout.Button("POOR :(", GUILayout.Width(100), GUILayout.Height(50)))
        {
            PlayerData.inventory.SetCount(PlayerStoredTUType.CURRENCY, 0);
        }
        if (GUILayout.Button("Reset data", GUILayout.Width(100), GUILayout.Height(50)))
        {
            PlayerData = GetInitialPlayerData();
            SavePlayerData();
            onPlayerDataUpdated.Invoke();
        }
        GUILayout.Box("Seed :");
        var seedStr = GUILayout.TextField(seed.ToString());

        // A typed seed is taken only when it parses, and the keep toggle is drawn only then. While
        // keep is set, Restart stops replacing the seed.
        if (int.TryParse(seedStr, out var seedInt))
        {
            if (seedInt != seed)
            {
                seed = seedInt;
            }

            forcedSeed = GUILayout.Toggle(forcedSeed, "keep");
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        UniqueInstance<Common.LocalizationManager>.Instance.DrawDebug();

        if(coreGame)
            coreGame.DrawDebug();
    }

    bool showAdvanced;
}
