/*
 * Zooms the main camera's orthographic size between its size at Awake and LerpToSize, moving
 * DeltaLerp every CameraLerpDeltaTime seconds. Execute starts the repeat toward LerpToSize and
 * Stop starts the one back. The increaseSize flag decides which repeat still acts; each repeat
 * cancels the other and cancels itself at its end.
 */
using UnityEngine;

public class ChangeCameraOrthographicSize : ActionBase
{
    public float LerpToSize;

    public float DeltaLerp;

    public float CameraLerpDeltaTime;

    float currentLerp = 0;

    float startingSize;

    bool increaseSize;

    public void Awake()
    {
        startingSize = Camera.main.orthographicSize;
        currentLerp = 0;
    }

    protected override bool Execute()
    {
        increaseSize = true;
        CancelInvoke("IncreaseSize");
        InvokeRepeating("IncreaseSize", 0, CameraLerpDeltaTime);
        return true;
    }

    public void IncreaseSize()
    {
        if (increaseSize)
        {
            CancelInvoke("DecreaseSize");
            // currentLerp can pass 1, e.g. DeltaLerp 0.3 reaches 1.2, but Mathf.Lerp clamps it, so
            // the size stops at LerpToSize.
            if (currentLerp < 1)
            {
                currentLerp += DeltaLerp;

                ChangeSize();
            }
            else
            {
                CancelInvoke("IncreaseSize");
            }
        }
    } 

    public void DecreaseSize()
    {
        if (!increaseSize)
        {
            CancelInvoke("IncreaseSize");
            if (currentLerp > 0)
            {
                currentLerp -= DeltaLerp;

                ChangeSize();
            }
            else
            {
                CancelInvoke("DecreaseSize");
            }
        }
    }

    void ChangeSize()
    {
        Camera.main.orthographicSize = Mathf.Lerp(startingSize, LerpToSize, currentLerp);
    }

    protected override bool Stop()
    {
        increaseSize = false;
        CancelInvoke("DecreaseSize");
        InvokeRepeating("DecreaseSize", 0, CameraLerpDeltaTime);
        return true;
    }
}
