/*
 * Resizes an orthographic camera so the renderer bounds of all tagged objects stay inside a margin
 * from the screen edges. It loads scene 0 when no tagged objects remain. Each call zooms out when
 * any bound is within 50 pixels of an edge, zooms in when all bounds are more than 100 pixels
 * inside, and otherwise holds. Repeated steps in the same direction grow toward MaxChange, and a
 * hold or a change of direction resets the step to DeltaSizeChange.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ZoomCameraToShowAllObjects : ActionBase
{
    public string ObjectsTag;
    public Camera Camera;
    public float DeltaSizeChange;

    private const float offset = 50;

    /// <summary>
    /// These limits come from the screen size when the component is constructed, so later
    /// resolution changes do not update them.
    /// </summary>
    private readonly float MaxScreenPointX = Screen.width - offset;
    private readonly float MaxScreenPointY = Screen.height - offset;

    private readonly float MinScreenPointY = offset;
    private readonly float MinScreenPointX = offset;
    public float MaxChange;

    public float currentDeltaSizeChange;

    protected override bool Execute()
    {
        if (!GameObject.FindGameObjectsWithTag(this.ObjectsTag).Any())
        {
            SceneManager.LoadScene(0);
            return true;
        }

        float maxX = GameObject.FindGameObjectsWithTag(this.ObjectsTag).Max(x => x.GetComponent<Renderer>().bounds.max.x);
        float minX = GameObject.FindGameObjectsWithTag(this.ObjectsTag).Min(x => x.GetComponent<Renderer>().bounds.min.x);

        // Extremes are projected one axis at a time, with the other coordinate fixed at 0.
        float maxScreenPointX = this.Camera.WorldToScreenPoint(new Vector2(maxX, 0)).x;
        float minScreenPointX = this.Camera.WorldToScreenPoint(new Vector2(minX, 0)).x;

        float maxY = GameObject.FindGameObjectsWithTag(this.ObjectsTag).Max(x => x.GetComponent<Renderer>().bounds.max.y);
        float minY = GameObject.FindGameObjectsWithTag(this.ObjectsTag).Min(x => x.GetComponent<Renderer>().bounds.min.y);

        float maxScreenPointY = this.Camera.WorldToScreenPoint(new Vector2(0, maxY)).y;
        float minScreenPointY = this.Camera.WorldToScreenPoint(new Vector2(0, minY)).y;


        bool? zoomOut = null;

        if (maxScreenPointX > this.MaxScreenPointX
            || maxScreenPointY > this.MaxScreenPointY
            || minScreenPointY < this.MinScreenPointY
            || minScreenPointX < this.MinScreenPointX)
        {
            zoomOut = true;
        }

        // The zoom-in band lies a further 50 pixels inside the zoom-out limits, and between the
        // two the size is left alone. For example, on a screen 1920 pixels wide, x must stay under
        // 1820 and over 100 to zoom in.
        if(!zoomOut.HasValue &&
            maxScreenPointX < this.MaxScreenPointX - offset
            && maxScreenPointY < this.MaxScreenPointY - offset
            && minScreenPointY > this.MinScreenPointY + offset
            && minScreenPointX > this.MinScreenPointX + offset)
        {
            zoomOut = false;
        }

        if (zoomOut == true)
        {
            this.Camera.orthographicSize += this.currentDeltaSizeChange;
        }

        if (zoomOut == false)
        {
            this.Camera.orthographicSize -= this.currentDeltaSizeChange;
        }

        // For example, with DeltaSizeChange 0.1 and MaxChange 1, the first zoom-out uses the
        // field's current value, and later steps are 0.1, 0.37 and 0.559.
        if (this.lastZoomOut == zoomOut && zoomOut.HasValue)
        {
            this.currentDeltaSizeChange = Mathf.Lerp(
                this.currentDeltaSizeChange, 
                this.MaxChange, 
                0.3f);
        }
        else
        {
            this.currentDeltaSizeChange = this.DeltaSizeChange;
        }

        this.lastZoomOut = zoomOut;

        return true;
    }

    private bool? lastZoomOut;
}
