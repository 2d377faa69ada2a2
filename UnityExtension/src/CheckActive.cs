/*
 * True when the checked object's own active flag is set, ignoring its parents.
 */
using UnityEngine;

public class CheckActive : ConditionBase
{
    public GameObject ObjectToCheck;

    protected override bool CheckCondition()
    {
        return this.ObjectToCheck.activeSelf;
    }
}
