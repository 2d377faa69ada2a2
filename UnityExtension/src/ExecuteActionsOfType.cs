/*
 * Runs ExecuteAction or StopAction on every scene component of the type whose full name is stored
 * in TypeName. Update also runs in edit mode and, in the editor, copies that name from whichever
 * ActionBase is placed in TypePicker, so at run time only the stored string is used.
 */
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class ExecuteActionsOfType : ActionBase
{
    public ActionBase TypePicker;

    private MonoBehaviour lastType;

    public string TypeName;

    public void Update()
    {
        if (Application.isEditor && TypePicker != null && lastType != TypePicker)
        {
            lastType = TypePicker;
            TypeName = TypePicker.GetType().FullName;
        }
    }

    protected override bool Execute()
    {
        var type = System.Type.GetType(TypeName);
        var components = FindObjectsOfType(type).Cast<ActionBase>();

        foreach (var component in components)
        {
            component.ExecuteAction();
        }

        return true;
    }

    protected override bool Stop()
    {
        var type = System.Type.GetType(TypeName);
        var components = FindObjectsOfType(type).Cast<ActionBase>();

        foreach (var component in components)
        {
            component.StopAction();
        }

        return true;
    }
}
