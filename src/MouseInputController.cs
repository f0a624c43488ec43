/*
 * Paddle input from the left mouse button, split by which half of the screen the cursor is on.
 */
using Common;
using UnityEngine;

public class MouseInputController : IInputController
{
    public override bool IsActiveOnCurrentPlatform()
    {
        // Only used on devices without touch support, so mouse and touch controllers do not both
        // answer.
        return !Input.touchSupported;
    }

    public override bool PaddleDown(PaddleSide paddle)
    {
        return Input.GetMouseButtonDown(0) && TouchSide(paddle);
    }

    public override bool PaddleStay(PaddleSide paddle)
    {
        return Input.GetMouseButton(0) && TouchSide(paddle);
    }

    public override bool PaddleUp(PaddleSide paddle)
    {
        return Input.GetMouseButtonUp(0) && TouchSide(paddle);
    }

    bool TouchSide(PaddleSide paddle)
    {
        // Clicks over a UI button never count as paddling.
        if(UIUtils.IsInputOverUIButton(Input.mousePosition))
        {
            return false;
        }

        // Left covers x from 0 up to half the width, right from half the width up to the width;
        // with width 1000, x 500 counts as right.
        float offset = paddle == PaddleSide.LEFT ? 0 : 0.5f;

        bool isTouchingSide = 
            Input.mousePosition.x >= offset * Screen.width &&
            Input.mousePosition.x < (offset + 0.5f) * Screen.width;

        return isTouchingSide;
    }
}
