/*
 * Pairs two docks so that executing one moves the partner's ParentTransform until the partner dock
 * sits on this dock's position, keeping the parent-to-dock offset. SetDockBehaviour keeps the link
 * mutual, and OpposingDockPoint gives the side facing DockSide.
 */
using System;
using UnityEngine;

public class Dock : ActionBase
{
    public int PositionX;

    public int PositionY;

    public DockPoint DockSide;

    public DockPoint OpposingDockPoint
    {
        get
        {
            switch (DockSide)
            {
                case DockPoint.Down:
                    return DockPoint.Up;
                case DockPoint.Up:
                    return DockPoint.Down;
                case DockPoint.Left:
                    return DockPoint.Right;
                case DockPoint.Right:
                    return DockPoint.Left;
                default:
                    // Reading this property throws for any DockSide value other than the four
                    // directions.
                    throw new System.ArgumentException(DockSide + " is not supported");
            }
        }
    }

    public Dock DockedBehaviour;

    public Transform ParentTransform;

    /// <summary>
    /// Links both ways, replacing any earlier partner of either dock; those are unlinked.
    /// </summary>
    public void SetDockBehaviour(Dock dock)
    {
        if (this.DockedBehaviour != null) this.DockedBehaviour.DockedBehaviour = null;
        if (dock.DockedBehaviour != null) dock.DockedBehaviour.DockedBehaviour = null;
        dock.DockedBehaviour = this;
        this.DockedBehaviour = dock;
    }

    public void ChangeRelativPosition(Vector3 position)
    {
        // The offset is parent minus dock. For example, a parent at (0,0), a dock at (1,0) and a
        // target of (5,5) move the parent to (4,5), so a dock that moves with its parent lands on
        // the target.
        var offset = ParentTransform.position - gameObject.transform.position;
        ParentTransform.position = position + offset;
    }

    protected override bool Execute()
    {
        if (DockedBehaviour != null)
        {
            DockedBehaviour.ChangeRelativPosition(gameObject.transform.position);
        }

        return true;
    }
}
