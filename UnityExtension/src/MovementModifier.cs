using UnityEngine;

/// <summary>
/// A road zone toggles a road state on enter and exit, while any other zone sets a ground speed
/// factor.
/// </summary>
public class MovementModifier : MonoBehaviour {
    public bool RoadModifier;
    public float Modifier = 1f;

    /// <summary>
    /// Ground factors are reapplied every stay frame so overlapping zones keep overwriting the
    /// factor while a character remains inside; roads count only their enter and exit.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (!RoadModifier)
            ChangeMovementModifier(collision);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        ChangeMovementModifier(collision);
    }
  
    void ChangeMovementModifier(Collider2D collision)
    {

        var moveWithCharacter = collision.gameObject.GetComponentInChildren<MoveWithPositionDelta>();
        if (moveWithCharacter == null)
            return;

        if (RoadModifier)
            moveWithCharacter.GotOnRoad();
        else
            moveWithCharacter.GroundModifier = Modifier;

    }

    /// <summary>
    /// Ground factors are not reset on exit; they stay until another zone sets them.
    /// </summary>
    void OnTriggerExit2D(Collider2D collision)
    {
        var moveWithCharacter = collision.gameObject.GetComponentInChildren<MoveWithPositionDelta>();
        if (moveWithCharacter == null)
            return;
        if (RoadModifier)
            moveWithCharacter.LeftRoad();
    }
}
