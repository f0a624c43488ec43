/*
 * Runs one kayak run. It builds the kayak, camera follower and level, tracks the player's state,
 * and handles start, death, revive, pause and resume by driving Time.timeScale. The expected order
 * is SetDef, then WarmUp with a seed, then Go. WarmUp cleans up, makes a fresh PlayerGameState,
 * spawns a blocked kayak and sets time scale 1; Go unblocks it and raises onGameStarted. Update
 * polls the alive flag to end the run once, and counts down a pending resume. Time.timeScale is
 * shared state: entered tiles set it, Pause saves and zeroes it, and Resume restores the saved
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

using Common;

using System;

public class CoreGameController : MonoBehaviour
{
    [SerializeField]
    KayakController kayakPrefab;

    [SerializeField]
    public IInputController inputController;

    [SerializeField]
    KayakCamFollower camFollowerPrefab;

    /// <summary>
    /// Found among children in Awake if not assigned; it is reused across runs and only cleaned,
    /// never destroyed here.
    /// </summary>
    [SerializeField]
    private LevelGenerator levelGenerator;

    /// <summary>
    /// Real-time seconds of the resume countdown; zero or less makes ResumeWithCountdown resume at
    /// once.
    /// </summary>
    [SerializeField]
    private float countdownDuration;

    [Header("Events")]

    [SerializeField]
    public GameEndedEvent onGameEnded;
    public UnityEvent onGameStarted;
    public UnityEvent onRevived;
    public UnityEvent onGamePaused;
    public UnityEvent onGameResumed;

    /// <summary>
    /// Re-created as a component on this object by WarmUp; Revive keeps the same instance so
    /// counters like revivedCount carry over.
    /// </summary>
    public PlayerGameState PlayerState {get; private set;}
    public KayakController KayakController {get; private set;}

    KayakCamFollower camFollower;

    private int seed;

    /// <summary>
    /// True only between Go and the frame where CheckGameEnded sees the player dead; WarmUp and
    /// Revive clear it.
    /// </summary>
    public bool playing {get; private set;}

    private bool paused;

    /// <summary>
    /// Time scale to restore on Resume; -1 until WarmUp or Revive set it to 1 before their first
    /// Resume.
    /// </summary>
    float timeScaleBeforePause = -1;

    /// <summary>
    /// Real-time seconds left before an automatic Resume; any value of zero or less means no
    /// countdown is running.
    /// </summary>
    public float resumeCountdown {get; private set;}

    public LevelDef CurrentLevelDef {get; private set;}

    private void Awake()
    {
        this.GetRequiredComponentInChildren(ref levelGenerator);

        playing = false;

        resumeCountdown = -1;
    }

    private void Update()
    {
        // Runs before the countdown so a death in the same frame is handled first.
        CheckGameEnded();

        UpdateResumeCountdown();
    }

    private void UpdateResumeCountdown()
    {
        if(resumeCountdown > 0)
        {
            // Unscaled time is needed because Time.timeScale is 0 while paused; with
            // countdownDuration 3 the game resumes three real seconds after ResumeWithCountdown.
            resumeCountdown -= Time.unscaledDeltaTime;
            if(resumeCountdown <= 0)
            {
                Resume();
            }
        }
    }

    private void CheckGameEnded()
    {
        // Clearing playing right away makes this fire only once per death.
        if(playing && !PlayerState.alive)
        {
            playing = false;

            // Halves game speed after death, overriding the tile's GameSpeed.
            Time.timeScale = 0.5f;

            levelGenerator.EnableAllTiles();
            
            onGameEnded.Invoke(PlayerState);
        }
    }

    public void Clean()
    {
        if(this.KayakController != null)
        {
            // Pooled objects under this controller, the kayak included, are released back to their
            // pool before the kayak is destroyed.
            transform.ReleaseAllPooledChildren();

            Destroy(this.KayakController.gameObject);
        }
        if(camFollower != null)
        {
            Destroy(camFollower.gameObject);
        }
        if(levelGenerator != null)
        {
            levelGenerator.Clean();
        }
    }

    /// <summary>
    /// Needs PlayerState to exist already, since the kayak's Setup and scorer bind to it; atIndex
    /// is the tile the level restarts from.
    /// </summary>
    private void Prepare(LevelDef def, int atIndex = 0)
    {
        this.KayakController = Instantiate(kayakPrefab);
        this.KayakController.transform.parent = this.transform;
        // The kayak always spawns at the origin; the level generator places tiles relative to it
        // from atIndex.
        this.KayakController.gameObject.transform.position = Vector3.zero;

        this.KayakController.inputController = inputController;

        this.KayakController.Setup(PlayerState);
        // Revive resets the kayak's physics and ragdoll, then Block freezes it and turns off its
        // scorers until Go calls UnBlock.
        this.KayakController.Revive();
        this.KayakController.Block();

        // Each new kayak gets its own listener, so tile speed changes apply to the current kayak
        // only.
        this.KayakController.TileHandler.onEnterTileEvent.AddListener(OnEnterTile);

        camFollower = Instantiate(camFollowerPrefab);
        camFollower.Reset(this.KayakController);
        camFollower.transform.parent = this.transform;

        // The same seed is passed on every Prepare, so a revive rebuilds the same level as the
        // first run.
        levelGenerator.Restart(def, this.KayakController, this.seed, atIndex);

        // reset water
        WatersAnimReference foamRef = GetComponentInChildren<WatersAnimReference>();
        if(foamRef)
        {
            foamRef.Reset();
        }
    }

    void ResetPlayerState()
    {
        if(PlayerState != null)
        {
            // Destroy takes effect at frame end; the new component is assigned at once, so
            // PlayerState never refers to the old one afterwards.
            Destroy(PlayerState);
        }

        this.PlayerState = gameObject.AddComponent<PlayerGameState>();
    }

    public void SetDef(LevelDef def)
    {
        CurrentLevelDef = def;
    }

    /// <summary>
    /// Leaves the run not playing; Go must follow to start it.
    /// </summary>
    public void WarmUp(int seed)
    {
        this.seed = seed;

        this.playing = false;

        Clean();

        ResetPlayerState();

        Prepare(CurrentLevelDef);

        // Resume restores timeScaleBeforePause, so this forces normal speed and cancels any pause
        // or countdown from the previous run.
        timeScaleBeforePause = 1;
        Resume();
    }

    public void Revive(int deltaTileIndex)
    {
        // Read before Clean destroys the kayak that owns the tile handler.
        int checkPointIndex = KayakController.TileHandler.LastCheckPointIndex;

        // Clamped to the first tile, e.g. checkpoint 5 with delta -10 gives 0, and checkpoint 12
        // with delta -10 gives 2.
        int reviveTileIndex = Math.Max(0, checkPointIndex + deltaTileIndex);

        this.playing = false;

        Clean();

        Prepare(CurrentLevelDef, reviveTileIndex);

        timeScaleBeforePause = 1;
        Resume();

        // A revive always skips the intro and starts playing at once.
        Go(true);

        PlayerState.revivedCount ++;

        onRevived.Invoke();
    }

    public void Go(bool skipIntro)
    {
        this.KayakController.UnBlock(skipIntro);
        camFollower.Go(skipIntro);

        // Marks the real-time start of the run, unaffected by tile speed or pauses.
        PlayerState.startRealTime = Time.unscaledTime;

        this.playing = true;

        onGameStarted.Invoke();
    }

    public void Pause()
    {
        if(playing)
        {

            // During a countdown timeScale is still 0 and timeScaleBeforePause holds the value to
            // restore, so saving again would overwrite it with 0.
            if(!IsResuming())
            {
                timeScaleBeforePause = Time.timeScale;
                Time.timeScale = 0;    
            }

            onGamePaused.Invoke();

            paused = true;
        }

        // if a countdown is in progress : kill it
        resumeCountdown = -1;
    }

    /// <summary>
    /// Only restores time; it does not touch playing, so the run state stays as it was.
    /// </summary>
    void Resume()
    {
        Time.timeScale = timeScaleBeforePause;
        paused = false;

        // kill remaining countdown if any
        resumeCountdown = -1;
    }

    public void ResumeWithCountdown()
    {
        onGameResumed.Invoke();

        // If the saved scale is 0, nothing would move during a countdown, so it resumes
        // immediately.
        if(countdownDuration <= 0 || timeScaleBeforePause == 0)
        {
            Resume();
        }
        else
        {
            resumeCountdown = countdownDuration;
        }
    }

    public bool IsPaused()
    {
        return this.paused;
    }

    public bool IsResuming()
    {
        return resumeCountdown > 0;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only a real backgrounding of the app outside the editor pauses, and only when not
        // already paused.
        if(!Application.isEditor && pauseStatus && !IsPaused())
        {
            Pause();
        }
    }

    [System.Serializable]
    public class GameEndedEvent : UnityEvent<PlayerGameState> {}

    /// <summary>
    /// Each tile sets the game speed through the global time scale; after death the slow-motion
    /// value from CheckGameEnded is kept.
    /// </summary>
    private void OnEnterTile(TileInstance tile)
    {
        if(this.PlayerState.alive)
        {
            Time.timeScale = tile.GameSpeed;
        }
    }

    // CHEATS ============================================

    public void CheatMaxCombo()
    {
        Scorer scorer = this.KayakController.GetComponent<Scorer>();
        var rewardsDef = scorer.RewardsDef;
        scorer.ResetCombo(false);

        // Total combo units needed to pass every multiplier step, e.g. step costs 10, 20 and 30
        // give 60.
        int maxTU = rewardsDef.multiplierSteps.Sum(ms => ms.nextCost.count);

        // The combo is reset first, so this single COMBO unit brings it from zero to the top
        // multiplier.
        scorer.Score(
            new CoreGameTUList
            {
                content = new List<CoreGameTU>()
                {
                    new CoreGameTU(CoreGameTUType.COMBO, maxTU)
                }
            }
        );
    }

    public void CheatSwitchGodMode()
    {
        PlayerState.godMode = !PlayerState.godMode;

        // Turning god mode on also brings a dead player back to alive; turning it off leaves alive
        // as it is.
        if(PlayerState.godMode && !PlayerState.alive)
            PlayerState.alive = true;
    }

    /// <summary>
    /// Uses GUILayout, which Unity only allows during an OnGUI pass.
    /// </summary>
    public void DrawDebug()
    {
        GUIStyle godStyle = new GUIStyle(GUI.skin.button);

        GUILayout.BeginHorizontal();

        godStyle.normal.textColor = PlayerState.godMode ? Color.yellow : Color.white;

        if(GUILayout.Button("God mode : " + (PlayerState.godMode ? "on" : "off"), godStyle, GUILayout.Width(100), GUILayout.Height(50)))
        {
            CheatSwitchGodMode();
        }

        if(GUILayout.Button("MAX COMBO (M)", GUILayout.Width(100), GUILayout.Height(50)))
        {
            CheatMaxCombo();
        }

        GUILayout.Label("Revive");

        if(GUILayout.Button("(-)10", GUILayout.Width(50), GUILayout.Height(50)))
        {
            // Revive offsets are tiles relative to the last checkpoint, clamped at tile 0.
            Revive(-10);
        }

        if(GUILayout.Button("(R)CP", GUILayout.Width(50), GUILayout.Height(50)))
        {
            Revive(0);
        }

        if(GUILayout.Button("(+)10", GUILayout.Width(50), GUILayout.Height(50)))
        {
            Revive(10);
        }

        GUILayout.EndHorizontal();

        // DEBUG current tile
        if(KayakController.CurrentTile != null)
        {
            GUILayout.BeginVertical("Box");

            GUILayout.Label("Section :  " + KayakController.CurrentTile.SectionIndex + " (" + KayakController.CurrentTile.Section.name + "- Diff:" + KayakController.CurrentTile.Section.difficulty + ")");
            GUILayout.Label("Tile : " + KayakController.CurrentTile.Index + " (" + KayakController.CurrentTile.TileDef.name + ")");
            GUILayout.Label("CheckPoint : " + KayakController.TileHandler.LastCheckPointIndex);

            GUILayout.EndVertical();
        }
    }

}
