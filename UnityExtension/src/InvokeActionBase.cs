using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the linked actions after a delay, once or repeating.
/// </summary>
public class InvokeActionBase : ActionBase
{
    public ActionBase ActionBaseToInvoke;

    public List<ActionBase> AdditionalActionsToInvoke;

    public float InSeconds;

    public float RepeatRate;

    public bool Repeating;

    protected override bool Execute()
    {
        if (Repeating)
        {
            // Unity finds the method by name, so this calls the new ExecuteAction below, not the
            // base condition check. An earlier repeat is cancelled, so only one runs.
            CancelInvoke("ExecuteAction");
            InvokeRepeating("ExecuteAction", InSeconds, RepeatRate);
        }
        else
        {
            Invoke("ExecuteAction", InSeconds);
        }

        return true;
    }

    /// <summary>
    /// Disabling cancels pending and repeating calls.
    /// </summary>
    public void OnDisable()
    {
        CancelInvoke("ExecuteAction");
    }

    public new void ExecuteAction()
    {
        ActionBaseToInvoke.ExecuteAction();
        // Throws if AdditionalActionsToInvoke is null or has an empty slot.
        foreach (var action in AdditionalActionsToInvoke)
        {
            action.ExecuteAction();
        }
    }

}
