/*
 * Blends a transform from its scale at Execute to TargetScale, adding DeltaRatio every
 * RepititionDeltaTime seconds after a first wait of that length. Execute restarts from the current
 * scale; Stop freezes it.
 */
using System;
using UnityEngine;

public class ChangeScale : ActionBase 
{
    public Transform TransformToChange;

    [Range(0.01f, 2f)]
    public float RepititionDeltaTime;

	public Vector3 TargetScale;

    [Range(0.01f,1)]
    public float DeltaRatio;

    Vector3 startScale;

    float currentPercentage = 0;        

    protected override bool Execute()
    {
        CancelInvoke("LerpScale");

        startScale = TransformToChange.localScale;
        currentPercentage = 0;  

        InvokeRepeating("LerpScale", RepititionDeltaTime, RepititionDeltaTime);
        return true;
    }

    public void LerpScale()
    {
        currentPercentage += DeltaRatio;
        // Clamped to 1 so the last step lands on TargetScale, e.g. DeltaRatio 0.3 ends at 1 rather
        // than 1.2.
        if (currentPercentage >= 1)
        {
            CancelInvoke("LerpScale");
            currentPercentage = 1;
        }

        TransformToChange.localScale = Vector3.Lerp(startScale, TargetScale, currentPercentage);
    }

    protected override bool Stop()
    {
        CancelInvoke("LerpScale");
        return true;
    }
}
