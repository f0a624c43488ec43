/*
 * Holds the data for a tutorial: the triggers a step can wait on, the actions it can fire, and an
 * asset that holds the level and the ordered steps TutoController plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TutoTrigger
{
    NONE,
    DELAY,
    TILE_INDEX,
    PADDLE_LEFT,
    PADDLE_RIGHT
}

public enum TutoActionType
{
    SHOW_MESSAGE,
    SHOW_MESSAGE_POPUP,
    HIDE_MESSAGE,
    SHOW_TAP_LEFT,
    SHOW_TAP_RIGHT,
    HIDE_TAP,
    PAUSE_GAME,
    RESUME_GAME,
    INPUT_BLOCK_ALL,
    INPUT_BLOCK_LEFT,
    INPUT_BLOCK_RIGHT,
    INPUT_ALLOW_ALL,
    SHOW_IMAGE,
    HIDE_IMAGE
}

[Serializable]
public class TutoStepAction
{
    public TutoActionType type;
    public string param;
    public UnityEngine.Object objectParam;
}

[Serializable]
public class TutoStep
{
    public TutoTrigger trigger;
    /// <summary>
    /// Holds seconds for DELAY and a tile index for TILE_INDEX; TutoController reads it for no
    /// other trigger.
    /// </summary>
    public float param;
    public List<TutoStepAction> actions = new List<TutoStepAction>();
}

public class TutoDef : ScriptableObject
{
    public bool canRevive;
    public LevelDef level;
    public List<TutoStep> steps = new List<TutoStep>();
}
