/*
 * Invokes each listed UnityEvent in list order on every execution.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class OrderedEvents : ActionBase
{
    public List<UnityEvent> Events;

    protected override bool Execute()
    {
        foreach (UnityEvent unityEvent in this.Events)
        {
            unityEvent.Invoke();
        }
        return true;
    }
}
