using UnityEngine;

/// <summary>
/// Moves one transform toward another by DeltaRatio of the way each frame.
/// </summary>
public class LerpToPosition : ActionBase 
{
    public Transform TransformToLerpTo;

    public Transform TransformToLerp;

    public float Time;

    public float DeltaTime;

    public float DelayTime;

    public float DeltaRatio;

    Vector3 startPosition;

    float currentRatio;

    bool executing;

    protected override bool Execute()
    {
        startPosition = TransformToLerp.position;
        currentRatio = 0;
        executing = true;
        return true;
    }

    public void Update()
    {
        if (executing)
        {
            // The lerp runs from the start with a live target, so a moving target is followed. The
            // ratio grows before it is applied, so the last frame reaches the target.
            currentRatio += DeltaRatio;
            TransformToLerp.position = Vector3.Lerp(startPosition, TransformToLerpTo.position, currentRatio);

            // Because the step is per frame, the duration depends on frame rate; e.g. 0.02 takes
            // 50 frames.
            if (currentRatio >= 1)
            {
                executing = false;
            }
        }
    }
}
