/*
 * Runs the trigger's actions on every frame while the component is enabled.
 */
using UnityEngine;

public class UpdateTrigger : TriggerBase {

	public void Update() {
		this.ExecuteActions();
	}
}
