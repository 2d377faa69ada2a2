/*
 * Each call rotates a transform by a fixed Euler step. When the offset max is positive, each axis
 * gets its own random extra between 0 and that max.
 */
using UnityEngine;

public class Rotate : ActionBase
{
    public Transform TransformToRotate;
    public float RandomizationOffsetMax;
    public Vector3 Rotation;

    protected override bool Execute()
    {
        float x = Rotation.x;
        float y = Rotation.y;
        float z = Rotation.z;
        
        if (RandomizationOffsetMax > 0)
        {
            x = x + Random.Range(0, this.RandomizationOffsetMax);
            y = y + Random.Range(0, this.RandomizationOffsetMax);
            z = z + Random.Range(0, this.RandomizationOffsetMax);
        }

        TransformToRotate.Rotate(new Vector3(x,y,z));

        return true;
    }
}
