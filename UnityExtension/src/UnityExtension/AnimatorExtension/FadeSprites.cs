/*
 * Copies Opacity into the alpha of each listed sprite, keeping its RGB, only on frames where
 * Opacity changed since the last copy.
 */
using UnityEngine;

namespace UnityExtension.AnimatorExtension {
	public class FadeSprites : MonoBehaviour {

		public float Opacity;

		private float lastOpacity;

		public SpriteRenderer[] Sprites;

		void Update() {
			if (!Mathf.Approximately(this.Opacity, this.lastOpacity)) {
				foreach (var o in this.Sprites) {
					o.color = new Color(o.color.r, o.color.g, o.color.b, Opacity);
				}
				lastOpacity = Opacity;
			}
		}
	}
}
