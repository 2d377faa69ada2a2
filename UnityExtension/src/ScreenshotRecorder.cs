/*
 * Saves numbered PNG screenshots named ScreenshotName plus the counter; with RecordSession set it
 * captures after InSeconds and then every RepeatRate seconds. The counter is static, so all
 * recorders share one sequence.
 */
using UnityEngine;

public class ScreenshotRecorder : MonoBehaviour
{
    #region Static Fields

    public static readonly object LockObject = new object();

    public static int ScreenshotNumber;

    #endregion

    #region Fields

    public string ScreenshotName;

    public bool RecordSession;

    public string PrintScreenKey;

    public float RepeatRate;
    public float InSeconds;
    #endregion

    #region Public Methods and Operators

    public void Awake()
    {
        // Every instance's Awake resets the shared counter to 2, so the first file ends in 2.
        ScreenshotNumber = 1;
        ScreenshotNumber++;
    }

    public void Start()
    {
        if (this.RecordSession)
        {
            // The method is invoked by its name, so renaming CaptureScreenshot stops the
            // recording.
            this.InvokeRepeating("CaptureScreenshot", this.InSeconds, this.RepeatRate);
        }
    }
    public void CaptureScreenshot()
    {
        lock (LockObject)
        {
            ScreenCapture.CaptureScreenshot(this.ScreenshotName + ScreenshotNumber + ".png");
            ScreenshotNumber++;
        }
    }
    #endregion
}
