/*
 * Returns true when at least one listed GameObject is non-null and active in the hierarchy. A null
 * or all-null list gives false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AreGameObjectsActive : ConditionBase
{
    public List<GameObject> GameObjects;

    protected override bool CheckCondition()
    {
        if (this.GameObjects == null 
            || this.GameObjects.All(x => x == null))
        {
            return false;
        }

        return this.GameObjects.Any(x => x != null && x.activeInHierarchy);
    }
}
