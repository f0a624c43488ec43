/*
 * Wraps another input controller and lets through only the paddle sides and actions enabled in its
 * flags; the rest read false.
 */
using System;

public class TutoInputController : IInputController
{
    public IInputController parentController;

    /// <summary>
    /// Bit flags, so any mix of down, stay and up can be allowed.
    /// </summary>
    [System.Flags]
    public enum PaddleAllowedAction
    {
        NONE = 0,
        DOWN = 1 << 0,
        STAY = 1 << 1,
        UP = 1 << 2
    }

    public PaddleAllowedAction allowedAction = PaddleAllowedAction.DOWN | PaddleAllowedAction.STAY | PaddleAllowedAction.UP;
    /// <summary>
    /// A side passes when its bits overlap this value, tested with bitwise AND.
    /// </summary>
    public PaddleSide allowedSide = PaddleSide.LEFT | PaddleSide.RIGHT;

    /// <summary>
    /// Restores the defaults: every action on both sides.
    /// </summary>
    public void AllowAll()
    {
        allowedAction = PaddleAllowedAction.DOWN | PaddleAllowedAction.STAY | PaddleAllowedAction.UP;
        allowedSide = PaddleSide.LEFT | PaddleSide.RIGHT;
    }

    public override bool IsActiveOnCurrentPlatform()
    {
        return true;
    }

    public override bool PaddleDown(PaddleSide paddle)
    {
        // A query is blocked before the parent controller is asked, so a disallowed side or action
        // never reaches it.
        if(!IsSideAllowed(paddle)) return false;
        if(!IsActionAllowed(PaddleAllowedAction.DOWN)) return false;

        return parentController.PaddleDown(paddle);
    }

    public override bool PaddleStay(PaddleSide paddle)
    {
        if(!IsSideAllowed(paddle)) return false;
        if(!IsActionAllowed(PaddleAllowedAction.STAY)) return false;
        return parentController.PaddleStay(paddle);
    }

    public override bool PaddleUp(PaddleSide paddle)
    {
        if(!IsSideAllowed(paddle)) return false;
        if(!IsActionAllowed(PaddleAllowedAction.UP)) return false;
        return parentController.PaddleUp(paddle);
    }

    bool IsSideAllowed(PaddleSide paddle)
    {
        return ((allowedSide & paddle) != 0);
    }

    bool IsActionAllowed(PaddleAllowedAction action)
    {
        // NONE is 0, so it blocks every action.
        return ((allowedAction & action) != 0);
    }
}
