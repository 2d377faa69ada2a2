/*
 * Forwards Execute and Stop to another action, conditions included. It raises ActionExecuted or
 * ActionStopped with that action's result and also returns that result.
 */
using System;
using UnityEngine;

public class EventActionBase : ActionBase
{
    public event Action<bool> ActionExecuted;
    public event Action<bool> ActionStopped;

    public ActionBase ActionBaseToExecute;

    protected override bool Execute()
    {
        var result = ActionBaseToExecute.ExecuteAction();

        // Copying the event first keeps the null check and the call on the same delegate.
        var action = ActionExecuted;
        if (action != null) action(result);

        return result;
    }

    protected override bool Stop()
    {
        var result = ActionBaseToExecute.StopAction();

        var action = ActionStopped;
        if (action != null) action(result);

        return result;
    }
}
