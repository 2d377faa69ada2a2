/*
 * Runs the actions when a 2D trigger contact or collision ends with an object whose layer is in
 * LayerMask; both exit callbacks share the layer test.
 */
using System.Linq;
using UnityEngine;

public class OnCollisionExit : TriggerBase {

	public LayerMask LayerMask;

	public void OnTriggerExit2D(Collider2D collider2D) {
		this.ExecuteActionsIfNeeded(collider2D.gameObject.layer);
	}

	public void OnCollisionExit2D(Collision2D collision) {
		this.ExecuteActionsIfNeeded(collision.gameObject.layer);
	}

	private void ExecuteActionsIfNeeded(int layer) {
		if (this.LayerMask.Contains(layer)) {
			base.ExecuteActions();
		}
	}
}
