/*
 * Swaps the roles of another action: Execute stops it and Stop executes it, conditions included.
 */
using UnityEngine;

public class InvertAction : ActionBase
{
    public ActionBase ActionToInvert;

    protected override bool Execute()
    {
        return ActionToInvert.StopAction();
    }

    protected override bool Stop()
    {
        return ActionToInvert.ExecuteAction();
    }
}
