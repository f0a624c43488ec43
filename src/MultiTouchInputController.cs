/*
 * Paddle input from any touch on the left or right half of the screen.
 */
using System;
using UnityEngine;

public class MultiTouchInputController : IInputController
{
    public override bool IsActiveOnCurrentPlatform()
    {
        return Input.touchSupported;
    }

    public override bool PaddleDown(PaddleSide side)
    {
        // True when any finger that began this frame lies on that side.
        return CheckTouch(phase => phase == TouchPhase.Began, side);
    }

    public override bool PaddleStay(PaddleSide side)
    {
        // A moving finger counts as holding as well as a still one.
        return CheckTouch(phase => phase == TouchPhase.Stationary || phase == TouchPhase.Moved, side);
    }

    public override bool PaddleUp(PaddleSide side)
    {
        // Cancelled touches count as release too, so a lost touch still ends the stroke.
        return CheckTouch(phase => phase == TouchPhase.Ended || phase == TouchPhase.Canceled, side);
    }

    bool CheckTouch(Func<TouchPhase,bool> checkPhase, PaddleSide side)
    {
        // Each touch is checked on its own, so one finger on each half gives input on both sides.
        Touch[] touches = Input.touches;

        foreach (Touch touch in touches)
        {
            if(checkPhase(touch.phase))
            {
                if(TouchSide(side, touch.position))
                    return true;
            }
        }

        return false;
    }

    bool TouchSide(PaddleSide paddle, Vector2 screenPos)
    {
        // Touches over a UI button never count as paddling.
        if(Common.UIUtils.IsInputOverUIButton(screenPos))
        {
            return false;
        }

        // Same split as the mouse: the left side is x in [0, width/2) and the right side is x in
        // [width/2, width).
        float offset = paddle == PaddleSide.LEFT ? 0 : 0.5f;

        bool isTouchingSide = 
            screenPos.x >= offset * Screen.width &&
            screenPos.x < (offset + 0.5f) * Screen.width;

        return isTouchingSide;
    }
}
