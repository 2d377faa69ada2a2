namespace UnityExtension.UI.Animation
{
    using System;

    using UnityEngine;

    /// <summary>
    /// Moves localPosition to a target over a fixed time and reports the end through FinishedMoving
    /// with the Guid of the move.
    /// </summary>
    public class MoveFixedTime : MonoBehaviour
    {
        private Guid _currentGuid = Guid.Empty;

        #region Fields
        public FinsihedMoving FinishedMoving;

        private float movementTime;

        private Vector3 startPosition;

        private Vector3 endPosition;

        private Vector3 offset;

        private float startTime;

        private object lockObject;

        private bool lerping;
        #endregion

        /// <summary>
        /// A setter call fires FinishedMoving with the old Guid first while that move has not
        /// ended, so starting a new move also reports the end of the one before.
        /// </summary>
        private Guid currentGuid
        {
            get
            {
                return this._currentGuid;
            }
            set
            {
                if (this._currentGuid != Guid.Empty)
                {
                    this.NotifyFinishedMoving();
                }
                this._currentGuid = value;
            }
        }
        #region Public Methods and Operators

        public void Awake()
        {
            this.lockObject = new object();
            this.lerping = false;
        }
        /// <summary>
        /// offset is kept from earlier calls, so this overload still adds the last offset that was
        /// set.
        /// </summary>
        public Guid MoveToPosition(Vector3 position, float movementTime)
        {
            this.movementTime        = movementTime;
            this.startPosition = this.transform.localPosition;
            this.endPosition   = position;
            // Time.time ties progress to scaled game time; it stops while timeScale is 0.
            this.startTime = Time.time;
            
            this.BeginLerping();
            this.currentGuid = Guid.NewGuid();
            return this.currentGuid;
        }

        public Guid MoveToPosition(Vector3 position, float movementTime, Vector3 offset)
        {
            this.offset = offset;
            return this.MoveToPosition(position, movementTime);
        }

        /// <summary>
        /// Only the offset is removed: the move goes from the current position toward the plain
        /// end position. With no offset it returns Guid.Empty and nothing happens.
        /// </summary>
        public Guid ClearOffset(float movementTime)
        {
            if (this.offset != Vector3.zero)
            {
                this.startPosition = this.transform.localPosition;
                this.startTime     = Time.time;
                this.movementTime  = movementTime;
                this.offset        = Vector3.zero;
                this.BeginLerping();
                this.currentGuid = Guid.NewGuid();
                return this.currentGuid;
            }
            return Guid.Empty;
        }

        private void BeginLerping()
        {
            lock (this.lockObject)
            {
                this.lerping = true;
            }
        }

        private void CancelLerping()
        {
            this.lerping = false;
        }

        private void Update()
        {
            lock (this.lockObject)
            {
                if (!this.lerping)
                {
                    return;
                }

                // A movementTime of 0 gives Infinity or NaN. Infinity snaps to the end at once,
                // but NaN fails both tests and writes a NaN position.
                var timeFraction = (Time.time - this.startTime) / this.movementTime;
                if (timeFraction <= 1f)
                {
                    var pos = Vector3.Lerp(this.startPosition, this.endPosition + this.offset, timeFraction);
                    this.transform.localPosition = pos;
                }
                else
                {
                    // Snaps to the exact end, because the last fraction usually falls between
                    // frames.
                    this.transform.localPosition = this.endPosition + this.offset;
                    this.CancelLerping();
                    // Reports the end of this move and clears its Guid, so it is not reported again.
                    this.currentGuid = Guid.Empty;
                }
            }
        }

        private void NotifyFinishedMoving()
        {
            var handler = this.FinishedMoving;
            if (handler != null)
            {
                handler(this.currentGuid);
            }
        }
        #endregion
    }
}
