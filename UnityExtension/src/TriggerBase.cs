/*
 * Base for the triggers here: subclasses decide when to call ExecuteActions, which runs or stops
 * every listed action as TriggerExecutionType selects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class TriggerBase : MonoBehaviour {

	public string Name;
	
	public List<ActionBase> ActionsToExecute;
	
	public UnityEvent UnityActions;

	public TriggerExecutionType TriggerExecutionType;

	public void ExecuteActions() {
		// UnityActions fire only in execute mode, before the listed actions.
		if (this.TriggerExecutionType == TriggerExecutionType.ExecuteActions) {
			this.UnityActions.Invoke();
		}

		foreach (var a in this.ActionsToExecute) {
			switch (this.TriggerExecutionType) {
				case TriggerExecutionType.ExecuteActions:
					a.ExecuteAction();
					break;

				case TriggerExecutionType.StopActions:
					a.StopAction();
					break;
			}
		}
	}
}
