/*
 * Gives the assigned UI Selectable the selection on each execution.
 */
using UnityEngine.UI;

public class SelectControl : ActionBase
{
    public Selectable Selectable;

    protected override bool Execute()
    {
        this.Selectable.Select();
        return true;
    }
}
