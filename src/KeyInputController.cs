/*
 * Paddle input from the left and right arrow keys, used off mobile platforms.
 */
using UnityEngine;

public class KeyInputController : IInputController
{
    public override bool IsActiveOnCurrentPlatform()
    {
        return !Application.isMobilePlatform;
    }

    public override bool PaddleDown(PaddleSide paddle)
    {
        // GetKeyDown and GetKeyUp are true only on the frame of the change, while GetKey stays
        // true as long as the key is held.
        return Input.GetKeyDown(getKey(paddle));
    }

    public override bool PaddleStay(PaddleSide paddle)
    {
        return Input.GetKey(getKey(paddle));
    }

    public override bool PaddleUp(PaddleSide paddle)
    {
        return Input.GetKeyUp(getKey(paddle));
    }

    /// <summary>
    /// Any side other than LEFT maps to the right arrow.
    /// </summary>
    private KeyCode getKey(PaddleSide side)
    {
        if(side == PaddleSide.LEFT)
            return KeyCode.LeftArrow;
        else
            return KeyCode.RightArrow;
    }
}
