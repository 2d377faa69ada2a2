using System;
using UnityEngine;

namespace UnityEngine {

	/// <summary>
	/// UnityExtension class for GameObjects
	/// </summary>
	public static class GameObjectExtensions {
		
		/// <summary>
		/// Destryos a game object, regardless if the game is playing or not
		/// </summary>
		public static void DestroyEverywhere(this GameObject gameObject) {
			// Destroy is deferred and only works in play mode; edit mode needs DestroyImmediate.
			if (Application.isPlaying) {
				GameObject.Destroy(gameObject);
			} else {
				GameObject.DestroyImmediate(gameObject);
			}
		}

		public static RectTransform RectTransform(this GameObject gameObject) {
			return gameObject.GetComponent<RectTransform>();
		}

		public static void SetParent(this GameObject gameObject, GameObject parent) {
			gameObject.transform.SetParent(parent.transform);
		}

		public static Animator Animator(this GameObject gameObject) {
			return gameObject.GetComponent<Animator>();
		}

		/// <summary>
		/// Hides an object (Does not enable or disalbe components (like a button) - for this use SetActive)
		/// </summary>
		public static void Hide(this GameObject gameObject) {
			ShowOrHide(gameObject, false);
		}


		/// <summary>
		/// Shows an object that has previously been hided
		/// </summary>
		public static void Show(this GameObject gameObject) {
			ShowOrHide(gameObject, true);
		}


		/// <summary>
		/// Toggles only renderers on this object and its children; scripts, colliders and input
		/// stay active.
		/// </summary>
		private static void ShowOrHide(GameObject gameObject, Boolean show) {
			var components = gameObject.GetComponentsInChildren<Renderer>();

			foreach (var c in components) {
				c.enabled = show;
			}
		}

	}
}
