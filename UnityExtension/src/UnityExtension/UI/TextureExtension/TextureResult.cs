/*
 * Pairs a painted preview texture with the pixel shape used to paint it.
 */
namespace UnityExtension.UI.TextureExtension
{
    using UnityEngine;

    public class TextureResult
    {
        public Texture2D PreviewTexture { get; set; }

        public ShapeInformation ShapeInformation { get; set; }
    }
}
