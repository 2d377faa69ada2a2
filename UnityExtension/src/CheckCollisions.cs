/*
 * Logs one message for each ordered pair of distinct 2D colliders whose bounding boxes overlap, so
 * each overlapping pair logs twice. It logs another message for each collider when it meets itself
 * in the inner loop.
 */
using System;
using UnityEngine;

public class CheckCollisions : ActionBase 
{
    protected override bool Execute()
    {
        var colliders = FindObjectsOfType<Collider2D>();

        foreach(var Object in colliders)
        {
            foreach(var Object2 in colliders)
            {
                if (Object != Object2)
                {
                    if(Object.bounds.Intersects(Object2.bounds))
                    {
                        Debug.Log("Found bug");
                    }
                }
                else
                {
                    Debug.Log("Duplicate");
                }
            }
        }

        return true;
    }
}
