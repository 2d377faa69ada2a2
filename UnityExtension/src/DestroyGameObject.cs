/*
 * Destroys the assigned GameObject when executed; Stop keeps the base default.
 */
using UnityEngine;

public class DestroyGameObject : ActionBase
{
    public GameObject GameObjectToDestroy;

    protected override bool Execute()
    {
        Destroy(GameObjectToDestroy);
        return true;
    }
}
