/*
 * Returns the IsBlocked field. ButtonName has no effect on the result.
 */
using UnityEngine;

public class IsInputBlocked : ConditionBase
{
    public ButtonNames ButtonName;
    public bool IsBlocked;

    protected override bool CheckCondition()
    {
        return this.IsBlocked;
    }
}
