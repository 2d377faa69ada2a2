using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// One-off radial push on the rigidbodies inside Radius, weaker farther out.
/// </summary>
public class AddExplosionForce2D : ActionBase 
{
    public LayerMask LayersToInclude;

    [Range(0.1f,999)]
	public float Radius;

    public Transform StartingPoint;

    public ForceMode2D ForceMode2D;

    [Range(0.1f,999)]
    public float ForceMultiplicator;

    public bool AddTorgue;

    [Range(0.1f,999)]
    public float TorgueMultiplicator;

    protected override bool Execute()
    {
        // One collider per body, so a body with several colliders in range is pushed once.
        var objects = Physics2D.OverlapCircleAll(StartingPoint.position, Radius, LayersToInclude).GroupBy(x => x.attachedRigidbody).Select(x => x.First());

        foreach (var Object in objects)
        {
            if (Object.attachedRigidbody != null)
            {
                var direction = (Vector2)(Object.transform.position - StartingPoint.position);
                direction.Normalize();

                var distance = Vector2.Distance(StartingPoint.position, Object.transform.position);
                // Force is scaled by 1/(distance+1); e.g. multiplier 10 at distance 1 gives 5.
                // Applied at the object's position, so the push itself adds no torque.
                Object.attachedRigidbody.AddForceAtPosition(direction * ForceMultiplicator / (distance + 1), Object.transform.position, ForceMode2D);

                if (AddTorgue)
                {
                    // Torque sign follows whether the object is above or below the start point.
                    Object.attachedRigidbody.AddTorque((Object.transform.position.y - StartingPoint.position.y) * TorgueMultiplicator / (distance + 1), ForceMode2D );
                }
            }
        }

        return true;
    }
}
