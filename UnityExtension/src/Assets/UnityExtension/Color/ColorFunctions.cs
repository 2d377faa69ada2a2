/*
 * Brightens or darkens a color's RGB channels and keeps its alpha.
 */
namespace Assets.UnityExtension.Color {
	using System;
	using UE = UnityEngine;

	public static class ColorFunctions {

		public static UE.Color ChangeColorBrightness(UE.Color color, float correctionFactor) {
			if (correctionFactor < -1 || correctionFactor > 1) {
				throw new ArgumentException("Correction factor has to be inbetween -1 and 1");
			}

			var red = color.r;
			var green = color.g;
			var blue = color.b;
			var alpha = color.a;
			
			// A negative factor scales toward black: -0.25 keeps 0.75 of each channel, so 0.8
			// becomes 0.6.
			if (correctionFactor < 0) {
				correctionFactor = 1 + correctionFactor;
				red *= correctionFactor;
				green *= correctionFactor;
				blue *= correctionFactor;
			} else {
				// A positive factor moves each channel toward 1: 0.6 with factor 0.5 becomes 0.8.
				red = (1 - red) * correctionFactor + red;
				green = (1 - green) * correctionFactor + green;
				blue = (1 - blue) * correctionFactor + blue;
			}

			return new UE.Color(red, green, blue, alpha);
		}
	}
}
