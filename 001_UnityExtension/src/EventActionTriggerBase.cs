using System;

/// <summary>
/// Chains actions off another event action's executed or stopped callback, filtered by its result.
/// </summary>
public class EventActionTriggerBase : TriggerBase {

	public EventActionBase EventActionBase;

	public Boolean ExecuteOnSuccess;

	public Boolean ExecuteOnFailure;

	public Boolean ExecuteOnStopSuccess;

	public Boolean ExecuteOnStopFailure;
	
	/// <summary>
	/// Both events share one handler, so the result flag alone decides; a success fires for
	/// ExecuteOnSuccess and ExecuteOnStopSuccess alike.
	/// </summary>
	public void Awake() {
		this.EventActionBase.ActionExecuted += this.ActionBaseCallback;
		this.EventActionBase.ActionStopped += this.ActionBaseCallback;
	}

	private void ActionBaseCallback(Boolean result) {
		// With two matching flags set the actions run twice for one callback.
		if (this.ExecuteOnSuccess && result) {
			this.ExecuteActions();
		}

		if (this.ExecuteOnStopSuccess && result) {
			this.ExecuteActions();
		}

		if (this.ExecuteOnFailure && result == false) {
			this.ExecuteActions();
		}

		if (this.ExecuteOnStopFailure && result == false) {
			this.ExecuteActions();
		}
	}
}
