/*
 * Puts every LayerGroup on one sorting layer with consecutive orders starting at OrderInLayerBase.
 * It reapplies these on Start and on inspector edits, and can switch layers while remembering the
 * previous one.
 */
namespace UnityExtension.LayerExtensions {
	using UnityEngine;
	using Assets.Scripts.UnityExtension.LayerExtensions;

	public class LayerController : MonoBehaviour {

		private int oldSortingLayerId = -1;
		
		public int OrderInLayerBase = int.MaxValue;
		
		public int MaximumOrderInLayer {
			get {
				return this.OrderInLayerBase + this.LayerGroups.Length;
			}
		}
		
		[HideInInspector]
		public int SortingLayerID;

		public LayerGroup[] LayerGroups;
		
		public void OnValidate() {
			this.UpdateLayers();
		}

		public void BringToOldLayer () {
			// -1 means no layer has been cached yet; Start caches the current one.
			if (this.oldSortingLayerId != -1) {
				this.UpdateLayers(this.oldSortingLayerId);
			}
		}

		public void BringToForegroundAndCacheOldLayer(int sortingLayerId) {
			this.oldSortingLayerId = this.SortingLayerID;
			this.UpdateLayers(sortingLayerId);
		}
		
		public void UpdateLayers(int sortingLayerId) {
			this.SortingLayerID = sortingLayerId;
			this.UpdateLayers();
		}
		
		public void UpdateLayers() {
			for (int i = 0; i < this.LayerGroups.Length; i++) {
				var layerGroup = this.LayerGroups[i];
				// Group i gets order OrderInLayerBase + i, so base 10 gives 10, 11, 12;
				// SortingLayerID also indexes the list of sorting layer names.
				layerGroup.UpdateLayerInformation(this.SortingLayerID, (this.OrderInLayerBase + i), LayerHelper.GetSortingLayerNames()[this.SortingLayerID]);
			}
		}

		public void Start() {
			this.oldSortingLayerId = this.SortingLayerID;
			this.UpdateLayers();
		}
	}
}
