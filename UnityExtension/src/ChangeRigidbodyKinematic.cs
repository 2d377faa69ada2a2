/*
 * Execute sets the body's isKinematic to IsKinematic, and Stop sets it to the opposite value.
 */
using UnityEngine;

public class ChangeRigidbodyKinematic : ActionBase
{
    public Rigidbody2D Rigidbody2D;

    public bool IsKinematic;

    protected override bool Execute()
    {
        Rigidbody2D.isKinematic = IsKinematic;
        return true;
    }

    protected override bool Stop()
    {
        Rigidbody2D.isKinematic = !IsKinematic;
        return true;
    }
}
