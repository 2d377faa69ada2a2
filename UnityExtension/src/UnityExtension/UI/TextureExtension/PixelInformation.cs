/*
 * A pixel's coordinates, stored as a Vector2, and whether it belongs to a shape.
 */
using UnityEngine;

namespace UnityExtension.UI.TextureExtension
{
    public class PixelInformation
    {
        public PixelInformation(Vector2 vector2, bool visible)
        {
            this.Visibile = visible;
            this.Vector2 = vector2;
        }
        public bool Visibile { get; set; }

        public Vector2 Vector2 { get; set; }
    }
}
