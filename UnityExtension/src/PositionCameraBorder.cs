/*
 * Places this object 10 pixels in from the left or right screen edge, at the bottom, converted to
 * world space through the main camera. It then adds the offsets and keeps its own z.
 */
using UnityEngine;

public class PositionCameraBorder : ActionBase
{
    public bool PlaceLeft;
    public float YOffset;
    public float XOffset;

    protected override bool Execute()
    {
        int xPosition = 10;
        if (!this.PlaceLeft)
        {
            xPosition = Screen.width - 10;
        }

        var position = Camera.main.ScreenToWorldPoint(new Vector3(xPosition, 0, 0));
        this.transform.position = new Vector3(position.x + this.XOffset, position.y + this.YOffset, this.transform.position.z);

        return true;
    }
}
