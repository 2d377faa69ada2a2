/*
 * Each frame gives child LayerControllers consecutive sorting-order bases: base 1 with 3 groups
 * puts the next base at 5.
 */
namespace UnityExtension.LayerExtensions {
	using UnityEngine;

	public class AutoLayerChilds : MonoBehaviour {

		public void Update() {
			int ordering = 1;
			foreach (var lr in this.GetComponentsInChildren<LayerController>()){
				if (lr.OrderInLayerBase != ordering) {
					lr.OrderInLayerBase = ordering;
					lr.UpdateLayers();
				}

				ordering = lr.MaximumOrderInLayer + 1;
			}
		}
	}
}
