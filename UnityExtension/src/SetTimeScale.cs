/*
 * Execute sets Time.timeScale to TimeScale, and Stop restores a start value: StartingTimeScale, or
 * the scale at Awake. With AlternateStartStop, successive executions alternate between setting and
 * restoring.
 */
using UnityEngine;

public class SetTimeScale : ActionBase
{
    public float TimeScale;

    public float StartingTimeScale = -1;

    private float startTimeScale;

    public bool AlternateStartStop;

    public void Awake()
    {
        // With the default of -1, no explicit start value is given and the scale at Awake is
        // saved.
        if (this.StartingTimeScale > -1)
        {
            this.startTimeScale = this.StartingTimeScale;
        }
        else
        {
            this.startTimeScale = Time.timeScale;
        }
    }


    protected override bool Stop()
    {
        Time.timeScale = this.startTimeScale;
        this.doNormalExecute = true;
        return true;
    }

    private bool doNormalExecute = true;

    protected override bool Execute()
    {
        if (this.AlternateStartStop && !this.doNormalExecute)
        {
            return this.Stop();
        }
        Time.timeScale = this.TimeScale;

        this.doNormalExecute = false;
        return true;
    }
}
