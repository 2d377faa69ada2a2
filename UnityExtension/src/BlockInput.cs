/*
 * Sets IsBlocked on every IsInputBlocked component found in the scene whose ButtonName matches:
 * true on Execute, false on Stop.
 */
using System.Linq;
using UnityEngine;

public class BlockInput : ActionBase
{
    public ButtonNames ButtonName;

    protected override bool Execute()
    {
        FindObjectsOfType<IsInputBlocked>().Where(x => x.ButtonName == ButtonName).ToList().ForEach(x => { x.IsBlocked = true; });
        return true;
    }

    protected override bool Stop()
    {
        FindObjectsOfType<IsInputBlocked>().Where(x => x.ButtonName == ButtonName).ToList().ForEach(x => { x.IsBlocked = false; });
        return true;
    }
}
