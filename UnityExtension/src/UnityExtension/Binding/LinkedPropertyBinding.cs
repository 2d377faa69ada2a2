/*
 * Adds nothing to PropertyBinding and behaves exactly as its base class.
 */
namespace UnityExtension.Binding  {
	using UnityEngine;
	using GameLibrary;

	public class LinkedPropertyBinding : PropertyBinding {
	}
}
