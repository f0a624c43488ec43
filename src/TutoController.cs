/*
 * Plays a tutorial as an ordered list of steps: each step waits on a trigger, then fires actions
 * that can pause time or block paddle sides. SetTuto must come first, because WarmupTuto reads the
 * definition to load its level with all input open. StartTuto runs the first step, and Update
 * keeps advancing until running past the last step calls End. End puts back the saved time scale
 * and opens all input again.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class TutoActionEvent : UnityEvent<TutoStepAction>
{
}

public class TutoController : MonoBehaviour
{
    [SerializeField]
    CoreGameController coreGame;

    [SerializeField]
    TutoInputController inputController;

    public UnityEvent onTutoStart = new UnityEvent();
    public UnityEvent onTutoEnd = new UnityEvent();
    public UnityEvent onTutoStep = new UnityEvent();
    public TutoActionEvent onTutoAction = new TutoActionEvent();

    public TutoDef def { get; private set; }
    public bool WarmedUp { get; private set; }
    public int CurrentStepIdx { get; private set; }

    bool paused;
    float timeScaleBeforePause;
    float lastStepTime;

    void Awake()
    {
        // Stays disabled until WarmupTuto, so Update and End do nothing outside a tutorial.
        enabled = false;
    }

    public void SetTuto(TutoDef tuto)
    {
        def = tuto;
    }

    public void WarmupTuto()
    {
        enabled = true;
        WarmedUp = true;
        // Set to -1 so that the first Advance looks at step 0.
        CurrentStepIdx = -1;
        inputController.AllowAll();
        // Clears a pause left over from an earlier run before the level loads.
        RestoreTimeScale();

        coreGame.SetDef(def.level);
    }

    public void StartTuto()
    {
        WarmedUp = false;
        // Starts the clock for a DELAY trigger on the first step.
        lastStepTime = Time.unscaledTime;
        onTutoStart.Invoke();
        Advance();
    }

    public void End()
    {
        // Guards against a second call, so onTutoEnd fires once per run.
        if (!enabled)
        {
            return;
        }

        enabled = false;
        WarmedUp = false;
        inputController.AllowAll();
        RestoreTimeScale();
        onTutoEnd.Invoke();
    }

    void Update()
    {
        if (!WarmedUp)
        {
            Advance();
        }
    }

    // runs the next step when its trigger is met; steps without trigger follow at once
    void Advance()
    {
        bool first = true;
        while (enabled && !WarmedUp)
        {
            int next = CurrentStepIdx + 1;
            if (next >= def.steps.Count)
            {
                End();
                return;
            }

            var step = def.steps[next];
            // Only the first step looked at in a pass may wait on a trigger. After a step has run,
            // a later step with any trigger is left for the next frame's Update, even if it is
            // already met. Its DELAY then counts from the time the previous step ran.
            if ((!first && step.trigger != TutoTrigger.NONE) || !IsTriggered(step))
            {
                return;
            }
            first = false;

            RunStep(next);
        }
    }

    bool IsTriggered(TutoStep step)
    {
        var input = inputController.parentController;
        switch (step.trigger)
        {
            case TutoTrigger.DELAY:
                // Uses unscaled time, so the delay keeps counting while a PAUSE_GAME action holds
                // the time scale at 0.
                return Time.unscaledTime - lastStepTime >= step.param;
            case TutoTrigger.TILE_INDEX:
                var tile = coreGame.KayakController.CurrentTile;
                // Example: a param of 4 is met from tile index 4 onward.
                return tile != null && tile.Index >= step.param;
            case TutoTrigger.PADDLE_LEFT:
                return input.PaddleDown(PaddleSide.LEFT);
            case TutoTrigger.PADDLE_RIGHT:
                return input.PaddleDown(PaddleSide.RIGHT);
        }
        return true;
    }

    void RunStep(int idx)
    {
        CurrentStepIdx = idx;
        lastStepTime = Time.unscaledTime;
        onTutoStep.Invoke();

        foreach (var action in def.steps[idx].actions)
        {
            // Listeners hear each action before it is applied, in list order.
            onTutoAction.Invoke(action);
            Apply(action);
        }
    }

    void Apply(TutoStepAction action)
    {
        switch (action.type)
        {
            case TutoActionType.PAUSE_GAME:
                // A second pause keeps the first saved scale, so a resume returns to the scale
                // from before any pause.
                if (!paused)
                {
                    timeScaleBeforePause = Time.timeScale;
                    Time.timeScale = 0;
                    paused = true;
                }
                break;
            case TutoActionType.RESUME_GAME:
                RestoreTimeScale();
                break;
            case TutoActionType.INPUT_BLOCK_ALL:
                // Clearing every flag blocks both sides.
                inputController.allowedSide = 0;
                break;
            case TutoActionType.INPUT_BLOCK_LEFT:
                // Clears only this side's flag and leaves the other side as it was.
                inputController.allowedSide &= ~PaddleSide.LEFT;
                break;
            case TutoActionType.INPUT_BLOCK_RIGHT:
                inputController.allowedSide &= ~PaddleSide.RIGHT;
                break;
            case TutoActionType.INPUT_ALLOW_ALL:
                inputController.AllowAll();
                break;
        }
    }

    void RestoreTimeScale()
    {
        if (paused)
        {
            Time.timeScale = timeScaleBeforePause;
            paused = false;
        }
    }
}
