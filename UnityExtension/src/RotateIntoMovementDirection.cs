/*
 * Turns a transform about z toward the direction it moved between the last two frames, blending by
 * LerpT on each call. Update records the positions and Execute uses them.
 */
using UnityEngine;

public class RotateIntoMovementDirection : ActionBase
{
    public Transform Transform;
    public float LerpT = 0.1f;

    Vector3 lastPosition;
    Vector3 currentPosition;

    protected override bool Execute()
    {
        var direction = (this.currentPosition - this.lastPosition).normalized;

        // With no movement the rotation is left unchanged.
        if (Mathf.Approximately(direction.x, 0) && Mathf.Approximately(direction.y, 0))
        {
            return true;
        }

        // Atan2(x, -y) makes moving down read as 0 degrees and moving right as 90 degrees.
        var angle = Mathf.Atan2(direction.x, -direction.y) * Mathf.Rad2Deg;
        this.Transform.eulerAngles = new Vector3(0, 0,
            Mathf.LerpAngle(this.Transform.eulerAngles.z, angle, this.LerpT));
        return true;
    }

    public void Update()
    {
        this.lastPosition = this.currentPosition;
        this.currentPosition = this.Transform.position;
    }
}
