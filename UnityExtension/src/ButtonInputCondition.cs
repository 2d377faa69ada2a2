/*
 * True when the named button's held state equals CheckButtonDown.
 */
using UnityEngine;

public class ButtonInputCondition : ConditionBase
{
    public string ButtonName;

    public bool CheckButtonDown;

    protected override bool CheckCondition()
    {
        return Input.GetButton(this.ButtonName) == this.CheckButtonDown;
    }
}
