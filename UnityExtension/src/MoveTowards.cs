/*
 * Steps a rigidbody toward a target object, which is found by tag when none is assigned. It stops
 * Distance short of the target and pushes away on each axis where it is closer than
 * MinimumDistance. Each call moves MovementSpeed along the resulting direction, or does not move
 * once within one unit.
 */
using UnityEngine;

public class MoveTowards : ActionBase
{
    public GameObject GameObjectToMoveTo;
    public string Tag;
    public Rigidbody2D Rigidbody2D;
    public float MovementSpeed;

    public float MinimumDistance;

    public float MinimumDistanceMultiplicator;

    [Range(0, 100)]
    public float Distance;

    private GameObject gameObjectToMoveTo
    {
        get
        {
            // The tag lookup is stored in the public field, so it runs only while no target is
            // set.
            if (this.GameObjectToMoveTo == null && !string.IsNullOrEmpty(this.Tag))
            {
                this.GameObjectToMoveTo = GameObject.FindGameObjectWithTag(this.Tag);
            }

            return this.GameObjectToMoveTo;
        }
    }

    protected override bool Execute()
    {
        Vector3 target = this.gameObjectToMoveTo.transform.position;

        if (this.Distance > 0.001f)
        {
            // Pulls the target back toward this object by Distance. For example, a target at
            // (10,0), this object at (0,0) and Distance 2 give (8,0).
            target = target - (target - transform.position).normalized * this.Distance;
        }

        float xD = this.gameObjectToMoveTo.transform.position.x -
            this.Rigidbody2D.transform.position.x;
        if (Mathf.Abs(xD) < this.MinimumDistance)
        {
            if (xD > 0)
            {
                // Shifts target x away from the target object. For example, xD 1, MinimumDistance
                // 3 and multiplicator 2 move target.x left by (3-1)*2 = 4.
                target.x = target.x - (this.MinimumDistance - xD) * this.MinimumDistanceMultiplicator;
            }
            else
            {
                target.x = target.x - (-this.MinimumDistance - xD) * this.MinimumDistanceMultiplicator;
            }
        }

        float yD = this.gameObjectToMoveTo.transform.position.y -
           this.Rigidbody2D.transform.position.y;
        if (Mathf.Abs(yD) < this.MinimumDistance)
        {
            if (yD > 0)
            {
                target.y = target.y - (this.MinimumDistance - yD) * this.MinimumDistanceMultiplicator;
            }
            else
            {
                target.y = target.y - (-this.MinimumDistance - yD) * this.MinimumDistanceMultiplicator;
            }
        }

        // Within one unit of the adjusted target the body stays still.
        if ((target - transform.position).magnitude < 1)
        {
            if ((target - transform.position).magnitude > -1)
            {
                return true;
            }
        }

        // The step length is always MovementSpeed, whatever distance remains.
        target = transform.position + (target - transform.position).normalized * this.MovementSpeed;
        this.Rigidbody2D.MovePosition(target);
        return true;
    }
}
