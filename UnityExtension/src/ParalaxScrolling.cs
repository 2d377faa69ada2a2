/*
 * Moves a transform by a fraction of how far a watched transform moved since the last call, which
 * produces parallax.
 */
using UnityEngine;

public class ParalaxScrolling : ActionBase
{
    public Transform TransformToWatch;

    public Transform TransformToMove;

    public string TransformToWatchTag;

    [Range(-1, 0)]
    public float MovementFactor;

    private Vector3 lastPosition = Vector3.zero;

    public void Start()
    {
        if (!string.IsNullOrEmpty(this.TransformToWatchTag))
        {
            // When a tag is given, the tagged object replaces the assigned transform at start.
            this.TransformToWatch = GameObject.FindGameObjectWithTag(this.TransformToWatchTag).transform;
        }

        this.lastPosition = this.TransformToWatch.position;
    }

    protected override bool Execute()
    {
        var delta = this.TransformToWatch.position - this.lastPosition;
        // For example, the watched object moves +2 in x with factor -0.5, so this transform moves
        // -1.
        this.TransformToMove.position += delta * this.MovementFactor;
        this.lastPosition = this.TransformToWatch.position;
        return true;
    }
}
