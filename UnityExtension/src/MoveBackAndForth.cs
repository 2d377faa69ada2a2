/*
 * Each Execute moves TransformToMove by DeltaChange along the line from its Awake position to
 * Target's current position, turning around at either end.
 */
using UnityEngine;

public class MoveBackAndForth : ActionBase 
{
    public Transform Target;

    public Transform TransformToMove;

    Vector3 startPosition;

    bool moveToTarget;

    public float DeltaChange;

    float currentLerpAmount;

    public void Awake()
    {
        startPosition = TransformToMove.position;
        moveToTarget = true;

    }

    protected override bool Execute()
    {
        // Ends are detected after an overshoot: DeltaChange 0.3 gives 0.3, 0.6, 0.9 and 1.2, which
        // Lerp's clamp holds at Target, then resets to 1 and continues with 0.7.
        if (moveToTarget && currentLerpAmount >= 1)
        {
            moveToTarget = false;
            currentLerpAmount = 1;
        }

        if (!moveToTarget && currentLerpAmount <= 0)
        {
            moveToTarget = true;
            currentLerpAmount = 0;
        }

        if (moveToTarget)
        {
            currentLerpAmount += DeltaChange;
        }
        else
        {
            currentLerpAmount -= DeltaChange;
        }

        TransformToMove.position = Vector3.Lerp(startPosition, Target.position, currentLerpAmount);            
        return true;
    }
}
