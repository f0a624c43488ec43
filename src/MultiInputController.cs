/*
 * Combines several input controllers into one, reporting a paddle event when any active one
 * reports it.
 */
using System;
using System.Linq;

public class MultiInputController : IInputController
{
    public IInputController[] subControllers;

    public IInputController[] activesControllers;

    void Awake()
    {
        // Filtered once in Awake; changes of platform after that are not seen.
        activesControllers = subControllers.Where(cont => cont.IsActiveOnCurrentPlatform()).ToArray();
    }

    public override bool IsActiveOnCurrentPlatform()
    {
        // Always active itself; the filtering happens on its sub-controllers.
        return true;
    }

    public override bool PaddleDown(PaddleSide paddle)
    {
        return CheckAllControllers((subCont) => subCont.PaddleDown(paddle));
    }

    public override bool PaddleStay(PaddleSide paddle)
    {
        return CheckAllControllers((subCont) => subCont.PaddleStay(paddle));
    }

    public override bool PaddleUp(PaddleSide paddle)
    {
        return CheckAllControllers((subCont) => subCont.PaddleUp(paddle));
    }

    bool CheckAllControllers(Func<IInputController, bool> checkFunc)
    {
        // Stops at the first controller that answers true; with no active controllers every query
        // is false.
        for (int i = 0; i < activesControllers.Length; i++)
        {
            IInputController subController = activesControllers[i];
            if(checkFunc(subController)) return true;
        }
        return false;
    }
}
