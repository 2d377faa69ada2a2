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
	/// Both events share one handler, told which event called it; the execute flags answer an
	/// execute and the stop flags a stop.
	/// </summary>
	public void Awake() {
		this.EventActionBase.ActionExecuted += result => this.ActionBaseCallback(result, false);
		this.EventActionBase.ActionStopped += result => this.ActionBaseCallback(result, true);
	}

	private void ActionBaseCallback(Boolean result, Boolean stopped) {
		if (this.ExecuteOnSuccess && result && !stopped) {
			this.ExecuteActions();
		}

		if (this.ExecuteOnStopSuccess && result && stopped) {
			this.ExecuteActions();
		}

		if (this.ExecuteOnFailure && result == false && !stopped) {
			this.ExecuteActions();
		}

		if (this.ExecuteOnStopFailure && result == false && stopped) {
			this.ExecuteActions();
		}
	}
}
