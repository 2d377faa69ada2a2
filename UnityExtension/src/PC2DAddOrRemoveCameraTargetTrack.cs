using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// Track holding only add or remove camera target clips.
/// </summary>
[UnityEngine.Timeline.TrackColor(1, 0, 0.3403339f)]
[TrackClipType(typeof(PC2DAddOrRemoveCameraTargetClip))]
public class PC2DAddOrRemoveCameraTargetTrack : TrackAsset
{
    //creates mixer track outside of the playable clip scripts - within the track itself
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        //deleting clips doesn't normally have an affect until the track itself responds
        //have to manually store the clip references within the track themselves & within the clips themselves

        var clipArray = GetClips();
        //look through all timeline clips and store their attached custom clip
        foreach (var clip in clipArray)
        {
            // Clips of other asset types are skipped.
            var customClip = clip.asset as PC2DAddOrRemoveCameraTargetClip;

            //if custom clip isn't null, then set it's clip reference
            if (customClip != null)
            {
                // Links each asset back to its timeline clip so the start time is known at
                // playback.
                customClip.ClipReference = clip;
            }
        }

        // The mixer has one input per clip, in the order used by ProcessFrame.
        return ScriptPlayable<PC2DAddOrRemoveCameraTargetMixerBehaviour>.Create(graph, inputCount);
    }
}
