/*
 * Runs the trigger's actions when all Conditions become true, or on every frame they hold if
 * ContinuesCalls is set; lastCheck starts false, so conditions that pass on the first frame fire
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ConditionTrigger : TriggerBase {

	public List<ConditionBase> Conditions;

	public Boolean ExecuteStop;

	public Boolean ContinuesCalls;

	private Boolean lastCheck;

	public void Update() {
		if (this.Conditions.Any(x => x.Check() == false)) {
			if (this.ExecuteStop) {
				// ExecuteStop reverses the trigger when the conditions turn false, without
				// invoking UnityActions.
				if (this.lastCheck || this.ContinuesCalls) {
					foreach (var a in this.ActionsToExecute) {
						switch (this.TriggerExecutionType) {
							case TriggerExecutionType.ExecuteActions:
								a.StopAction();
								break;

							case TriggerExecutionType.StopActions:
								a.ExecuteAction();
								break;
						}
					}
				}
			}
			
			this.lastCheck = false;
		} else {
			if (this.lastCheck == false || this.ContinuesCalls) {
				this.ExecuteActions();
			}

			this.lastCheck = true;
		}
	}

}
