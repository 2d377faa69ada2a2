/*
 * Records 2D trigger and collision contact with objects on the masked layers and returns it as the
 * condition. Stay callbacks set the flag to true and exit callbacks clear it.
 */
using UnityEngine;

public class CollisionCondition : ConditionBase
{
    private bool condition;
    public LayerMask LayerMask;

    public void OnTriggerStay2D(Collider2D collider2D)
    {
        this.SetCondition(collider2D.gameObject.layer, true);
    }

    public void OnCollisionStay2D(Collision2D collision)
    {
        this.SetCondition(collision.gameObject.layer, true);
    }

    public void OnCollisionExit2D(Collision2D collision)
    {
        this.SetCondition(collision.gameObject.layer, false);
    }

    public void OnTriggerExit2D(Collider2D collider2D)
    {
        this.SetCondition(collider2D.gameObject.layer, false);
    }

    /// <summary>
    /// Only masked layers change the flag. When one of two touching masked objects leaves, the flag
    /// is false until the next stay callback sets it again.
    /// </summary>
    private void SetCondition(int layer, bool value)
    {
        if (LayerMask.Contains(layer))
        {
            this.condition = value;
        }
    }

    protected override bool CheckCondition()
    {
        return this.condition;
    }
}
