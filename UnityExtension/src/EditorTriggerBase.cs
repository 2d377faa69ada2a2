/*
 * Adds nothing to TriggerBase except running in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorTriggerBase : TriggerBase {


}
