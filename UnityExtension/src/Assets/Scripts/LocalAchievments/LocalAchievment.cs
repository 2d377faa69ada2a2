namespace Assets.Scripts.LocalAchievments {
	using System;

	/// <summary>
	/// Tracks stepwise progress toward one achievement and raises OnFinished once the game service
	/// accepts a report at or past MaxStep.
	/// </summary>
	public class LocalAchievment {
		public event Action<LocalAchievment> OnFinished;

		public string Id { get; set; }

		public int Step { get; set; }

		public int MaxStep { get; set; }

		public bool Finished { get; set; }

		public void Increase() {
			// Once finished, further calls neither count steps nor report again.
			if (this.Finished) {
				return;
			}

			this.Step++;
			// Percentage sent to the service, e.g. Step 3 of MaxStep 4 gives 75. MaxStep of zero
			// yields infinity or NaN here.
			double percentCompleted = (double) this.Step / (double) this.MaxStep * 100;


			// Step is counted locally even when the service is unavailable, so later reports carry
			// the accumulated progress.
			if (NPBinding.GameServices != null
				&& NPBinding.GameServices.LocalUser != null
				&& NPBinding.GameServices.LocalUser.IsAuthenticated
				&& NPBinding.GameServices.IsAvailable()) {
				NPBinding.GameServices.ReportProgressWithGlobalID(this.Id, percentCompleted, (status, error) => {
					// Finished is set only on a successful report, so a failed final report is
					// retried by the next Increase; a second success for it finishes nothing again.
					if (status && this.MaxStep <= this.Step && !this.Finished) {
						this.Finished = true;

						var achievmentEvent = this.OnFinished;
						if (achievmentEvent != null) {
							achievmentEvent(this);
						}
					}
				});
			}
		}
	}
}
