using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Timeline;

/// <summary>
/// the template defines how this custom clip behaves in the timeline.
/// Here the template is used to set initial values that our PC2DAddOrRemoveCameraTargetBehaviour will have.
/// It needs to be serializable so that the template can be stored in the track.
/// </summary>
[System.Serializable]
public class PC2DAddOrRemoveCameraTargetClip : PlayableAsset, ITimelineClipAsset
{
    public ExposedReference<Transform> cameraTarget;

    public PC2DAddOrRemoveCameraTargetBehaviour template = new PC2DAddOrRemoveCameraTargetBehaviour();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public TimelineClip ClipReference { get; set; }

    //create a playable for this clip now
    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        // The template is cloned here, so edits to the runtime behaviour do not touch the stored
        // template.
        var scriptPlayable = ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>.Create(graph, template, 0);

        var clone = scriptPlayable.GetBehaviour();
        // Passes on the clip set by the track so the behaviour can read its start time and rename
        // it.
        clone.ClipReference = ClipReference;

        //store our exposed reference within our template
        clone.cameraTarget = cameraTarget.Resolve(graph.GetResolver());
        return scriptPlayable;
    }
}
