/*
 * Swings a transform's rotation between StartRotation and TargetRotation by stepping a blend
 * factor by DeltaChange on each call and reversing at either end.
 */
using UnityEngine;

public class RotateBackAndForth : ActionBase
{
    public float DeltaChange;
    public Transform TransformToRotate;
    public Vector3 TargetRotation;
    public Vector3 StartRotation;

    private float currentLerp;

    private bool rotateToTarget;

    public void Awake()
    {
        this.currentLerp = 0;
        this.rotateToTarget = true;
    }

    protected override bool Execute()
    {
        // The reversal checks run before stepping, so the factor can overshoot. With 0.3 steps it
        // goes 0.3, 0.6, 0.9, 1.2 (shown as the target, since Vector3.Lerp clamps), then resets to
        // 1 and drops to 0.7.
        if (this.currentLerp >= 1 && this.rotateToTarget)
        {
            this.rotateToTarget = false;
            this.currentLerp = 1;
        }

        if (this.currentLerp <= 0 && !this.rotateToTarget)
        {
            this.rotateToTarget = true;
            this.currentLerp = 0;
        }

        if (this.rotateToTarget)
        {
            this.currentLerp += this.DeltaChange;
        }
        else
        {
            this.currentLerp -= this.DeltaChange;
        }
        this.TransformToRotate.rotation = Quaternion.Euler(Vector3.Lerp(this.StartRotation, this.TargetRotation, this.currentLerp));
        return true;
    }
}
