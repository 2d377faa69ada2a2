/*
 * Moves a LayerController to LayerIdToGoTo and back, remembering its sorting layer id in between;
 * BringToOldLayer before any foreground call restores layer 0.
 */
namespace UnityExtension.LayerExtensions {
	using UnityEngine;
	using Assets.Scripts.UnityExtension.LayerExtensions;

	public class LayerChanger : MonoBehaviour {

		private int oldSortingLayerId;
		
		public int LayerIdToGoTo;

		public LayerController LayerController;

		public void BringToOldLayer () {
			LayerController.UpdateLayers(this.oldSortingLayerId);
		}

		public void BringToForegroundAndCacheOldLayer() {
			this.oldSortingLayerId = LayerController.SortingLayerID;
			this.LayerController.UpdateLayers(LayerIdToGoTo);
		}
	}
}
