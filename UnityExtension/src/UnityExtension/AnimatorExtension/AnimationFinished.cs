/*
 * Checks CurrentValue each frame, and when it is approximately EndValue invokes AnimationEnded and
 * resets it to StartValue, so each arrival fires once.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityExtension.AnimatorExtension {
	public class AnimationFinished : MonoBehaviour {

		public AnimationEnded AnimationEnded;

		public float EndValue = 1000;

		public float StartValue = 1;

		public float CurrentValue = 1;

		// Use this for initialization
		void Start() {
			this.CurrentValue = this.StartValue;
		}

		// Update is called once per frame
		void Update() {
			if (Mathf.Approximately(this.CurrentValue, this.EndValue)) {
				this.AnimationEnded?.Invoke();

				this.CurrentValue = this.StartValue;
			}
		}
	}
}
