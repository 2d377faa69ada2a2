/*
 * Runs the trigger's actions once, when Unity calls Start.
 */
namespace Assets.Trigger {
	using UnityEngine;

	public class OnStart : TriggerBase {

		public void Start() {
			this.ExecuteActions();
		}
	}
}
