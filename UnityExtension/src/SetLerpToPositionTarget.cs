/*
 * Points the LerpToPosition component in children of the first object with the tag at TargetToSet.
 */
using UnityEngine;
using UnityEngine.Experimental.UIElements;

public class SetLerpToPositionTarget : ActionBase
{
    public string LerpToPositionGameObjectTag;
    public Transform TargetToSet;

    protected override bool Execute()
    {
        GameObject.FindGameObjectWithTag(this.LerpToPositionGameObjectTag).GetComponentInChildren<LerpToPosition>().TransformToLerpTo = this.TargetToSet;
        return true;
    }
}
