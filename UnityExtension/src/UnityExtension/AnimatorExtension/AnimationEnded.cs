using System;
using UnityEngine.Events;

namespace UnityExtension.AnimatorExtension {
	/// <summary>
	/// Raised by AnimationFinished when its value reaches the end.
	/// </summary>
	[Serializable]
	public class AnimationEnded : UnityEvent {
	}
}
