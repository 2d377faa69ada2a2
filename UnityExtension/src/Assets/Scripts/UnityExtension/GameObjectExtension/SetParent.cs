/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
namespace Assets.Scripts.UnityExtension.GameObjectExtension {
	using UnityEngine;

	public class SetParent : MonoBehaviour {
	}
}
