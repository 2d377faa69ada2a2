/*
 * Polls a named input button each frame and runs the trigger's actions while it is held, on the
 * press frame or on the release frame, as InputMethod selects.
 */
using System;
using UnityEngine;

public class ButtonInputTriggerBase : TriggerBase {

	public InputMethod InputMethod;

	public String ButtonName;

	public void Update() {
		switch (this.InputMethod) {
			case InputMethod.ButtonPress:
				if (Input.GetButton(ButtonName)) {
					this.ExecuteActions();
				}
				break;

			case InputMethod.ButtonDown:
				if (Input.GetButtonDown(ButtonName)) {
					this.ExecuteActions();
				}
				break;

			case InputMethod.ButtonUp:
				if (Input.GetButtonUp(ButtonName)) {
					this.ExecuteActions();
				}
				break;
		}
	}

}
