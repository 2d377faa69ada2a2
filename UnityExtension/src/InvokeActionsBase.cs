/*
 * Calls ExecuteAction on each non-null entry of ActionsToInvoke after a delay, either once or
 * every RepeatRate seconds, and cancels pending calls when the component is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvokeActionsBase : ActionBase 
{
    public List<ActionBase> ActionsToInvoke;

    public float InSeconds;

    public float RepeatRate;

    public bool Repeating;

    public bool Randomize;

    public float MinSeconds;

    public float MaxSeconds;

    protected override bool Execute()
    {
        var realInSeconds = InSeconds;
        if (Randomize)
        {
            // With Randomize on, InSeconds is ignored; e.g. MinSeconds 1 and MaxSeconds 3 give a
            // delay anywhere from 1 to 3.
            realInSeconds = UnityEngine.Random.Range(MinSeconds, MaxSeconds);
        }
        if (Repeating)
        {
            InvokeRepeating("ExecuteAction", realInSeconds, RepeatRate);
        }
        else
        {
            Invoke("ExecuteAction", realInSeconds);
        }

        return true;
    }

    public void OnDisable()
    {
        CancelInvoke("ExecuteAction");
    }

    /// <summary>
    /// This hides the base method, so a call through an ActionBase reference checks conditions and
    /// schedules, while this one runs the list at once.
    /// </summary>
    public new void ExecuteAction()
    {
        if (ActionsToInvoke == null)
        {
            return;
        }
        foreach (var action in ActionsToInvoke)
        {
            if(action == null)
            {
                continue;
            }
            action.ExecuteAction();
        }
    }
}
