/*
 * Checks a layer's bit in the mask: layer 3 tests the value 8.
 */
namespace UnityEngine {
	public static class LayerMaskExtensions {
		public static bool Contains(this LayerMask layerMask, int layer) {
			return ((1 << layer) & layerMask.value) != 0;
		}
	}
}
