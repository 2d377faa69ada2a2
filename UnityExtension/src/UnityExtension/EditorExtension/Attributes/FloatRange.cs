/*
 * Attribute that stores a float min and max for any target; it does not check that min is below
 * max.
 */
using System;

// ReSharper disable once CheckNamespace
namespace UnityExtension.EditorExtension.Attributes {
	using System;
	using System.Linq;
	using UnityEngine;

	[AttributeUsage(AttributeTargets.All)]
	class FloatRange : Attribute {
		public readonly float min;
		public readonly float max;

		public FloatRange(float min, float max) {
			this.max = max;
			this.min = min;
		}
	}
}
