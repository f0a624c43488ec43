/*
 * Abstract source of per-side paddle input: press, hold and release queries.
 */
using UnityEngine;

public abstract class IInputController : MonoBehaviour
{
    public abstract bool IsActiveOnCurrentPlatform();
    public abstract bool PaddleDown(PaddleSide paddle);
    public abstract bool PaddleStay(PaddleSide paddle);
    public abstract bool PaddleUp(PaddleSide paddle);
}
