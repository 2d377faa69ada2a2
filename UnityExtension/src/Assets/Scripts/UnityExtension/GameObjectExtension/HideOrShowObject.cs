/*
 * Turns off or back on the Renderers on this object and its active children, as HideObject
 * selects, either in Awake or Start as ActionTiming picks or on a direct call; the object itself
 * stays active.
 */
namespace Assets.Scripts.UnityExtension.GameObjectExtension  {

	using UnityEngine;
	using global::UnityExtension.GeneralEnums;
	using GameObjectExtensions = UnityEngine.GameObjectExtensions;

	public class HideOrShowObject : MonoBehaviour {

		public bool HideObject = true;

		public ActionTiming ActionTiming;

		public void Awake () {
			if (this.ActionTiming == ActionTiming.OnAwake) {
				this.HideOrShow();
			}
		}

		public void HideOrShow() {
			if (this.HideObject) {
				this.Hide();
			} else {
				this.Show();
			}
		}

		// Use this for initialization
		public void Start () {
			if (this.ActionTiming == ActionTiming.OnStart) {
				this.HideOrShow();
			}
		}

		public void Hide() {
			this.gameObject.Hide();
		}
	
		public void Show() {
			this.gameObject.Show();
		}
	}
}
