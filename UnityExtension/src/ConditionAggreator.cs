/*
 * True only when every listed condition's Check passes. An empty list yields true.
 */
using System.Collections.Generic;
using System.Linq;

public class ConditionAggreator : ConditionBase
{
    public List<ConditionBase> ConditionBases;

    protected override bool CheckCondition()
    {
        return !this.ConditionBases.Any(x => !x.Check());
    }
}
