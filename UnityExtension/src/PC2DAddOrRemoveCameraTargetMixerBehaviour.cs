using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// Fires each clip's add or remove once, on the frame the root time moves past the clip's start.
/// </summary>
public class PC2DAddOrRemoveCameraTargetMixerBehaviour : PlayableBehaviour
{
    //specifically store the last processed time
    private float _currentTime;

    //manual function that has an object initializing the Playable as a paramater
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        //gets the number of children within the track
        int inputCount = playable.GetInputCount();

        // Uses the whole timeline's time rather than the input's local time, so clip start times
        // compare directly.
        var root = playable.GetGraph().GetRootPlayable(0);

        //gets the time of the root - which is the timeline itself
        var rootTime = (float) root.GetTime();

        //loop through all children
        for (int i = 0; i < inputCount; i++)
        {
            //individual clips in the track
            var inputPlayable = (ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>) playable.GetInput(i);

            //gets the behavior from the clip
            var input = inputPlayable.GetBehaviour();

            if (Application.isPlaying)
            {
                // Edge test: previous time at or before the start and current time after it.
                // Scrubbing backwards never fires; jumping past several starts in one frame fires
                // all of them.
                if (_currentTime <= input.ClipStartTime && rootTime > input.ClipStartTime)
                {
                    //PC2D
                    if (input.action == PC2DAddOrRemoveCameraTarget.Add)
                    {
                        // Added with full horizontal and vertical influence, no offset, and no
                        // blend-in duration.
                        ProCamera2D.Instance.AddCameraTarget(input.cameraTarget,1,1,0,Vector2.zero);
                    }
                    else
                    {
                        // Zero duration removes the target without a blend-out.
                        ProCamera2D.Instance.RemoveCameraTarget(input.cameraTarget,0);
                    }
                }
            }
        }

        //update the current time - so the playhead doesn't have to pass through the entire clip
        _currentTime = rootTime;
    }
}
