/*
 * Lets the player drag a body vertically with the mouse and pushes it back when it leaves the
 * MinY–MaxY band.
 */
using UnityEngine;

public class MoveWithMouseDrag : MonoBehaviour
{
    Vector3? lastPosition;
    public float MinY;
    public float MaxY;

    void Update()
    {
        // The push-back scales with the overshoot, clamped to 1–10 and times 15. A tiny overshoot
        // still pushes with 15.
        if (transform.position.y > MaxY)
            GetComponent<Rigidbody2D>().AddForce(new Vector3(0, -15 * Mathf.Clamp((transform.position.y - MaxY) * Time.deltaTime * 20, 1, 10)), ForceMode2D.Impulse);
        else if (transform.position.y < MinY)
            GetComponent<Rigidbody2D>().AddForce(new Vector3(0, 15 * Mathf.Clamp((MinY - transform.position.y) * Time.deltaTime * 20, 1, 10)), ForceMode2D.Impulse);
        else if (Input.GetMouseButton(0))
        {

            if (lastPosition != null)
            {
                var yDiffrence = Input.mousePosition.y - lastPosition.Value.y;

                // The mouse's vertical pixel change since the last frame becomes an upward or
                // downward impulse.
                GetComponent<Rigidbody2D>().AddForce(new Vector2(0, yDiffrence * Time.deltaTime * 30 / 1.85f), ForceMode2D.Impulse);
            }

            lastPosition = Input.mousePosition;
        }
        else
        {
            // Clearing the last position keeps the next press from jumping by the gap since the
            // release.
            lastPosition = null;
        }


    }
}
