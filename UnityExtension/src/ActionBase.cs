/*
 * Base for components that run an effect on Execute and may undo it on Stop. ExecuteAction and
 * StopAction first require every entry in Conditions to pass, with an empty list passing, and
 * otherwise return false without running anything. The two Forget methods skip the conditions and
 * drop the result.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ActionBase : MonoBehaviour
{
    public string Name;
	public List<ConditionBase> Conditions = new List<ConditionBase>();

	protected bool CheckConditions()
    {
        foreach (var condition in Conditions)
        {
            if (!condition.Check())
            {
                return false;
            }
        }
        return true;
    }

    public bool ExecuteAction()
    {
        if (!CheckConditions())
        {
            return false;
        }

        return Execute();
    }

    public virtual void ExecuteAndForget()
    {
        Execute();
    }

    public virtual void StopAndForget()
    {
        Stop();
    }

    public virtual bool StopAction()
    {
        if (!CheckConditions())
        {
            return false;
        }

        return Stop();
    }

    protected abstract bool Execute();

    /// <summary>
    /// Actions with nothing to undo keep this default, so StopAction reports false for them.
    /// </summary>
    protected virtual bool Stop()
    {
        return false;
    }
}
