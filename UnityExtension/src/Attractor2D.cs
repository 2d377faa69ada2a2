/*
 * Pulls each 2D rigidbody that has a collider in the chosen layers within Radius of StartingPoint
 * toward that point. It does this every RepeatRate seconds from the call to Execute until Stop
 * cancels the repeat. Each pass mirrors AddExplosionForce2D's push, with the same 1/(distance+1)
 * falloff but the direction and the torque sign reversed.
 */
using System;
using System.Linq;
using UnityEngine;

public class Attractor2D : ActionBase 
{
    public LayerMask LayersToInclude;

    [Range(0.1f,999)]
	public float Radius;

    public Transform StartingPoint;

    [Range(0.1f,999)]
    public float ForceMultiplicator;

    [Range(0.01f,2)]
    public float RepeatRate;

    public ForceMode2D ForceMode2D;

    public bool AddTorgue;

    [Range(0.1f,999)]
    public float TorgueMultiplicator;

    protected override bool Execute()
    {
        // Calling Execute again without Stop restarts the one repeat.
        CancelInvoke("AttractObjects");
        InvokeRepeating("AttractObjects", 0, RepeatRate);
        return true;
    }

    public void AttractObjects()
    {
        var objects = Physics2D.OverlapCircleAll(StartingPoint.position, Radius, LayersToInclude).GroupBy(x => x.attachedRigidbody).Select(x => x.First());

        foreach (var Object in objects)
        {
            if (Object.attachedRigidbody != null)
            {
                var direction = (Vector2)(StartingPoint.position - Object.transform.position);
                direction.Normalize();

                // With multiplier 10, a body 4 units away gets a force of 10/5 = 2 toward the
                // point on each pass.
                var distance = Vector2.Distance(StartingPoint.position, Object.transform.position);
                Object.attachedRigidbody.AddForceAtPosition(direction * ForceMultiplicator / (distance + 1), Object.transform.position, ForceMode2D);


                if (AddTorgue)
                {
                    // Torque follows the height difference, so a body below the point gets
                    // positive torque and a body above it gets negative torque.
                    Object.attachedRigidbody.AddTorque((StartingPoint.position.y - Object.transform.position.y) *TorgueMultiplicator / (distance + 1), ForceMode2D );
                }
            }
        }
    }

    protected override bool Stop()
    {
        CancelInvoke("AttractObjects");
        return true;
    }
}
