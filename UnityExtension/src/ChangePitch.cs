/*
 * Moves an AudioSource's pitch by DeltaPitch each physics step, toward MaxPitch after Execute and
 * toward MinPitch after Stop, and stops changing once the goal is reached.
 */
using UnityEngine;

public class ChangePitch : ActionBase 
{
    public AudioSource AudioSource; 

    public float MaxPitch;

    private float currentPitchGoal;

    public float MinPitch;

    public float DeltaPitch;

	bool changing = false;

    protected override bool Execute()
    {
        changing = true;
        currentPitchGoal = MaxPitch;
        return true;
    }

    public void FixedUpdate()
    {
        if (changing)
        {
            if (Mathf.Approximately(AudioSource.pitch, currentPitchGoal))
            {
                changing = false;
                return;
            }

            // The step is reversed when the pitch lies past the goal, so the sign of DeltaPitch
            // only sets the default direction.
            float pitchMultiplicator = 1;
            if (DeltaPitch > 0)
            {
                if (AudioSource.pitch > currentPitchGoal)
                {
                    pitchMultiplicator = -1;
                }
            }
            else
            {
                if (AudioSource.pitch < currentPitchGoal)
                {
                    pitchMultiplicator = -1;
                }
            }

            var newPitch = AudioSource.pitch + DeltaPitch * pitchMultiplicator;
            var currentPitchGoalAbs = Mathf.Abs(currentPitchGoal);
            var newPitchAbs = Mathf.Abs(newPitch);

            // Snaps to the goal when the new value lands within one step of it by magnitude. For
            // example, pitch 0.95, step 0.1 and goal 1 give 1.05, which is within 0.1 and becomes
            // 1.
            if (Mathf.Abs(DeltaPitch) > Mathf.Abs(currentPitchGoalAbs - newPitchAbs))
            {
                newPitch = currentPitchGoal;
                changing = false;
            }

            AudioSource.pitch = newPitch;
        }
    }

    protected override bool Stop()
    {
        changing = true;
        currentPitchGoal = MinPitch;
        return true;
    }
}
