/*
 * Base for named conditions. Check returns the subclass result, flipped when InvertCondition is
 * set.
 */
using UnityEngine;

public abstract class ConditionBase : MonoBehaviour
{
    public string Name;
    public bool InvertCondition;

    protected abstract bool CheckCondition();

    public bool Check()
    {
        return this.CheckCondition() == !this.InvertCondition;
    }
}
