/*
 * Turns off vSync so the target frame rate takes effect, then applies FPS.
 */
using UnityEngine;

public class SetFPS : ActionBase
{
    public int FPS;

    protected override bool Execute()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = FPS;
        return true;
    }
}
