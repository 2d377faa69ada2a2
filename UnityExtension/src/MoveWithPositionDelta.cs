/*
 * Moves a rigidbody by the change in a pointer position between calls, scaled by Multiplier,
 * GroundModifier and a road bonus. Pointer positions come from the mouse when UseMousePosition is
 * set; otherwise they are written into LastPosition and CurrentPosition from outside, as
 * SetMovementVector does. Each call records the body position against level time, so
 * ResetPosition1SecondBack can rewind about one second. SpeedUpShortly and SlowDownShortly change
 * the multiplier until the body has travelled a fixed distance, and FixedUpdate adjusts an
 * exclamation mark's sprite mask to show how far through that distance it is.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.PlayerInformations;
using UnityEngine;

public class MoveWithPositionDelta : ActionBase
{
    public Transform TransformToMove;
    public Rigidbody2D Rigidbody2D;

    public float Multiplier;
    public Vector3 LastPosition;
    public Vector3 CurrentPosition;

    public bool UseMousePosition;

    /// <summary>
    /// Counts overlapping roads through GotOnRoad and LeftRoad. Any positive count applies
    /// RoadModifier.
    /// </summary>
    private int onRoadCount = 0;

    private float distanceOnSpeedUp;

    private Vector3 lastPosition;
    private bool isSpedUp;

    public GameObject ExclamationMark;

    /// <summary>
    /// Distance the body must travel after a speed change before ResetSpeed restores the saved
    /// multiplier.
    /// </summary>
    private const float maxDistanceOnSpeedUp = 9;

    private const float minCutoff = 0.33f;
    private const float maxCutoff = 0.6f;

    public bool BlockMovement;


    public void SpeedUpShortly()
    {
        // -1000 means the base multiplier is not saved yet. Saving it only once makes repeated
        // boosts scale from the original value instead of compounding.
        if (Mathf.Approximately(startMultipler, -1000))
        {
            this.startMultipler = this.Multiplier;
        }

        this.Multiplier = this.startMultipler * 2f;
        this.distanceOnSpeedUp = 0;
        this.isSpedUp = true;
        this.ExclamationMark.GetComponent<SpriteMask>().alphaCutoff = minCutoff;
        this.ExclamationMark.SetActive(true);
        this.lastPosition = transform.position;
    }

    public void SlowDownShortly()
    {
        if (Mathf.Approximately(startMultipler, -1000))
        {
            this.startMultipler = this.Multiplier;
        }

        this.Multiplier = this.startMultipler * .25f;
        this.distanceOnSpeedUp = 0;
        this.isSpedUp = true;
        this.ExclamationMark.GetComponent<SpriteMask>().alphaCutoff = minCutoff;
        this.ExclamationMark.SetActive(true);
        this.lastPosition = transform.position;
    }
     
    private void FixedUpdate()
    {
        if (this.isSpedUp)
        {
            // Adds the distance moved since the previous physics step, so the boost ends after a
            // travelled distance, not after a time.
            this.distanceOnSpeedUp += Vector3.Distance(
                this.lastPosition,
                this.transform.position);

            // The mask cutoff rises from 0.33 toward 0.6 as the travelled distance nears 9. For
            // example, 4.5 travelled gives 0.465.
            float alphaCutoff = Mathf.Lerp(
                minCutoff,
                maxCutoff,
                this.distanceOnSpeedUp / maxDistanceOnSpeedUp);

            this.ExclamationMark.GetComponent<SpriteMask>().alphaCutoff = alphaCutoff;

            this.lastPosition = this.transform.position;

            if (this.distanceOnSpeedUp > maxDistanceOnSpeedUp)
            {
                this.ResetSpeed();
            }
        }
        else
        {
            // Outside a boost the mark is hidden on every physics step.
            this.ExclamationMark.SetActive(false);
        }
    }

    private void ResetSpeed()
    {
        this.isSpedUp = false;
        this.Multiplier = this.startMultipler;
    }

    public float GroundModifier = 1;

    private float RoadModifier = 1.1f;

    class PositionMultiplierRelation
    {
        public Vector3 Vector3;
        public float GroundModifier;
    }

    /// <summary>
    /// Maps the level time of each call to the body position and ground modifier at that time, for
    /// rewinding.
    /// </summary>
    private Dictionary<float, PositionMultiplierRelation> timePositionRelation;

    public void Awake()
    {
        this.timePositionRelation = new Dictionary<float, PositionMultiplierRelation>();
        this.SetMousePosition();
        this.LastPosition = this.CurrentPosition;

        // From level index 3 onward, a SpeedView prefab is loaded from Resources, parented 1.2
        // units above this object and bound to this component.
        if (Player.Instance.PlayerState.CurrentLevel.LevelIndex > 2)
        {
            GameObject speedView = (GameObject)Instantiate(Resources.Load("SpeedView"));
            speedView.transform.SetParent(gameObject.transform);
            speedView.transform.localPosition = new Vector3(0, 1.2f, 0);
            speedView.GetComponentInChildren<SpeedViewModel>().Setup(this);
            speedView.transform.localScale = Vector3.one;
        }
    }

    public void GotOnRoad()
    {
        this.onRoadCount++;
    }

    public void LeftRoad()
    {
        this.onRoadCount--;
    }

    private Vector3 lastHit;

    /// <summary>
    /// A second call schedules another Unblock, and the earlier Unblock ends the block first.
    /// </summary>
    public void BlockMovementFor(float seconds)
    {
        this.BlockMovement = true;
        Invoke("Unblock", seconds);
    }

    private void Unblock()
    {
        this.BlockMovement = false;
    }

    private IEnumerable<MovementModifier> movementModifiers;

    private IEnumerable<MovementModifier> MovementModifiers
    {
        get
        {
            if (this.movementModifiers == null)
            {
                this.movementModifiers = FindObjectsOfType<MovementModifier>().ToList();
            }

            return this.movementModifiers;
        }
    }

    protected override bool Execute()
    {
        // Only the first call at a given level time is recorded, because Dictionary.Add throws on
        // a duplicate key.
        if (!this.timePositionRelation.ContainsKey(Time.timeSinceLevelLoad))
        {
            this.timePositionRelation.Add(
                Time.timeSinceLevelLoad, 
                new PositionMultiplierRelation
                {
                    Vector3 = this.Rigidbody2D.position,
                    GroundModifier = this.GroundModifier
                });
        }

        // Multi-touch skips movement, but the position has already been recorded.
        if (Input.touchCount > 1)
        {
            return true;
        }

        if (this.BlockMovement)
        {
            return true;
        }

        this.SetMousePosition();

        // During the first second of the level only the pointer baseline is updated and nothing
        // moves.
        if (Time.timeSinceLevelLoad < 1)
        {
            this.LastPosition = this.CurrentPosition;
            this.lastTimeExecuted = Time.timeSinceLevelLoad;
            return true;
        }

        // If more than 0.1 s has passed since the last move, the baseline is reset instead of
        // moving, so a pointer that jumped while idle causes no leap.
        if (Time.timeSinceLevelLoad - this.lastTimeExecuted > 0.1f)
        {
            this.LastPosition = this.CurrentPosition;
            this.lastTimeExecuted = Time.timeSinceLevelLoad;
            return true;
        }

        this.DoMovement();
        
        return true;
    }

    private void DoMovement()
    {
        Vector3 delta = this.CurrentPosition - this.LastPosition;

        float distance = Vector3.Distance(this.CurrentPosition, this.LastPosition);
        // Limits pointer movement to 0.35 units per call. For example, a 0.7-unit delta is scaled
        // by 0.35/0.7 down to 0.35 before the multipliers are applied.
        if (distance > 0.35f)
        {
            delta = Vector3.Lerp(this.LastPosition, this.CurrentPosition, 0.35f / distance) - this.LastPosition;
        }

        // For example, a 0.2 delta with Multiplier 2, GroundModifier 1 and road contact becomes
        // 0.2*2*1.1 = 0.44.
        delta *= this.Multiplier * GroundModifier;

        if (this.onRoadCount > 0)
        {
            delta *= RoadModifier;
        }

        // The scaled delta plus the current position gives an absolute target; z comes from the
        // transform, not from the pointer.
        delta += this.TransformToMove.position;

        Vector3 target = new Vector3(delta.x, delta.y, this.TransformToMove.position.z);

        this.Rigidbody2D.MovePosition(target);

        this.lastTimeExecuted = Time.timeSinceLevelLoad;
        this.LastPosition = this.CurrentPosition;
    }

    private float startMultipler = -1000;

    /// <summary>
    /// Starts far in the past, so the first timed check after the first second treats the baseline
    /// as stale.
    /// </summary>
    private float lastTimeExecuted = -15;

    public void ResetPosition1SecondBack()
    {
        float currentTime = Time.timeSinceLevelLoad;
        // Walks the recorded times from newest to oldest, dropping entries less than one second
        // old but always keeping at least one.
        var timesToRemove = this.timePositionRelation.Keys.OrderByDescending(x => x).ToList();

        foreach (var time in timesToRemove)
        {
            if (currentTime - time < 1)
            {
                if (this.timePositionRelation.Count > 1)
                {
                    this.timePositionRelation.Remove(time);
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }


        // Restores the newest remaining entry. If every entry was younger than a second, this is
        // the oldest one.
        var values = this.timePositionRelation.Keys.OrderByDescending(x => x).ToList();

        if (values.Any())
        {
            // Setting the transform directly moves the body instantly instead of through
            // MovePosition.
            this.Rigidbody2D.transform.position = this.timePositionRelation[values.First()].Vector3;
            this.GroundModifier = this.timePositionRelation[values.First()].GroundModifier;
        }
    }

    private void SetMousePosition()
    {
        if (this.UseMousePosition)
        {
            // Otherwise CurrentPosition keeps the value last written from outside.
            this.CurrentPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
