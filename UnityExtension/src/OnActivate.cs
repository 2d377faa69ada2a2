/*
 * Runs the actions on the first Update after each enable, because OnDisable clears the flag that
 * Activated sets.
 */
using System;

public class OnActivate : TriggerBase {

	private Boolean initialized;

	public void Update() {
		if (this.initialized == false) {
			this.Activated();
		}
	}

	public void OnDisable() {
		this.initialized = false;
	}

	private void Activated() {
		this.initialized = true;
		this.ExecuteActions();
	}
}
