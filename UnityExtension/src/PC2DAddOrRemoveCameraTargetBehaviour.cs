/*
 * Holds one timeline clip's camera target and whether it is added to or removed from the camera.
 * The mixer reads these fields and ClipStartTime each frame.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Timeline;

[System.Serializable]
public class PC2DAddOrRemoveCameraTargetBehaviour : PlayableBehaviour
{
    public Transform cameraTarget;
    public PC2DAddOrRemoveCameraTarget action;

    public TimelineClip ClipReference { get; set; }

    public float ClipStartTime
    {
        get { return (float)ClipReference.start; } //cast to relevant type here
    }

    public override void OnGraphStart(Playable playable)
    {
        // Labels the clip in the Timeline view with its action.
        ClipReference.displayName = action == PC2DAddOrRemoveCameraTarget.Add
            ? "Add Camera Target"
            : "Remove Camera Target";
        base.OnGraphStart(playable);
    }
}
