/*
 * Writes a new pointer position into every MoveWithPositionDelta in the scene, taken from the
 * mouse or from a fixed override vector, and shifts the previous position into LastPosition. Each
 * component moves only while the left mouse button is held or the override is on.
 */
using UnityEngine;

public class SetMovementVector : ActionBase
{
    public Vector3 PositionOverwriteVector;
    public bool OverwriteMovement;

    protected override bool Execute()
    {
        var newPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (this.OverwriteMovement)
        {
            newPosition = this.PositionOverwriteVector;
        }

        foreach (MoveWithPositionDelta moveWithPosition in FindObjectsOfType<MoveWithPositionDelta>())
        {
            moveWithPosition.LastPosition = moveWithPosition.CurrentPosition;
            moveWithPosition.CurrentPosition = newPosition;
            if (Input.GetMouseButton(0) || this.OverwriteMovement)
            {
                moveWithPosition.ExecuteAction();
            }
        }

        return true;
    }
}
