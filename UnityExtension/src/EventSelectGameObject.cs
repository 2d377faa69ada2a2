/*
 * Makes the assigned GameObject the current EventSystem's selection when executed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSelectGameObject : ActionBase
{
    public GameObject GameObject;

    protected override bool Execute()
    {
        EventSystem.current.SetSelectedGameObject(GameObject);
        return true;
    }
}
