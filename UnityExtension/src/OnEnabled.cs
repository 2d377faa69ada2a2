/*
 * Runs the trigger's actions every time the component is enabled.
 */
using UnityEngine;

public class OnEnabled : TriggerBase {

	public void OnEnable() {
		this.ExecuteActions();
	}
}
