/*
 * Copies one object's world position onto another on each execution.
 */
using UnityEngine;

public class SetPosition : ActionBase
{
    public GameObject GameObjectToChangePosition;

    public GameObject GameObjectToGetPosition;

    protected override bool Execute()
    {
        this.GameObjectToChangePosition.transform.position =
            this.GameObjectToGetPosition.transform.position;
        return true;
    }
}
