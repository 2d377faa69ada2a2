/*
 * Finds pixels of a texture by alpha and paints them onto a copy. GetNonTransparentPixelShape
 * marks pixels at or above a minimum alpha, GetOutlineShapeInformation marks the faint pixels
 * around them, and the two drawing methods paint the marked pixels in one color and return the
 * copy with its shape. GetPixel and SetPixel need a texture readable from script.
 */
namespace UnityExtension.UI.TextureExtension
{
    using UnityEngine;

    public static class TextureEditer
    {
        public static TextureResult MarkNonTransparentPixels(float minimumAlpha, Color colorOfMarking, Texture2D texture2d)
        {
            // The texture is cloned first, so the source stays unchanged and the caller gets a
            // separate preview.
            var previewTexture = Texture2D.Instantiate(texture2d);

            var shapeInformation = GetNonTransparentPixelShape(minimumAlpha, previewTexture);

            foreach (var shapeInformationRow in shapeInformation.ShapeInformationRows)
            {
                foreach (var pixelInformation in shapeInformationRow.PixelInformations)
                {
                    if (pixelInformation.Visibile)
                    {
                        // The stored coordinates are whole numbers, so the cast back to int finds
                        // the same pixel.
                        previewTexture.SetPixel((int)pixelInformation.Vector2.x, (int)pixelInformation.Vector2.y, colorOfMarking);
                    }
                }
            }
            // One Apply after all SetPixel calls sends the changes to the GPU once.
            previewTexture.Apply();

            return new TextureResult
                       {
                           ShapeInformation = shapeInformation,
                           PreviewTexture = previewTexture
                       }; 
        }


        public static TextureResult DrawOutline(int thickness, float minimumAlpha, Color borderColor, Texture2D texture2d)
        {
            var previewTexture = Texture2D.Instantiate(texture2d);

            var shapeInformation = GetOutlineShapeInformation(thickness, minimumAlpha, previewTexture);

            foreach (var shapeInformationRow in shapeInformation.ShapeInformationRows)
            {
                foreach (var pixelInformation in shapeInformationRow.PixelInformations)
                {
                    if (pixelInformation.Visibile)
                    {
                        previewTexture.SetPixel((int)pixelInformation.Vector2.x, (int)pixelInformation.Vector2.y, borderColor);
                    }
                }
            }
            previewTexture.Apply();

            return new TextureResult
                       {
                           ShapeInformation = shapeInformation,
                           PreviewTexture = previewTexture
                       }; 
        }

        public static ShapeInformation GetNonTransparentPixelShape(float minimumAlpha, Texture2D texture2d)
        {
            var shape = new ShapeInformation(texture2d.width, texture2d.height);

            for (var y = 0; y < texture2d.height; y++)
            {
                for (var x = 0; x < texture2d.width; x++)
                {
                    // The bound is inclusive: with minimumAlpha 0.5 a pixel of alpha 0.5 is
                    // marked.
                    if (texture2d.GetPixel(x, y).a >= minimumAlpha)
                    {
                        shape.SetVisibility(x, y, true);
                    }
                }
            }
            return shape;
        }

        /// <summary>
        /// Each pixel at or above minimumAlpha marks the pixels at or below it inside a square of
        /// radius thickness, so thickness 1 checks a 3x3 block and thickness 2 a 5x5 block of 25
        /// reads. Overlapping squares just mark the same pixel again.
        /// </summary>
        public static ShapeInformation GetOutlineShapeInformation(int thickness, float minimumAlpha, Texture2D texture2d)
        {
            var shape = new ShapeInformation(texture2d.width, texture2d.height);

            for (var y = 0; y < texture2d.height; y++)
            {
                for (var x = 0; x < texture2d.width; x++)
                {
                    if (texture2d.GetPixel(x, y).a >= minimumAlpha)
                    {
                        var foundPixel = new Vector2(x, y);
                        SetSurroundingPixel(foundPixel, texture2d, shape, thickness, minimumAlpha);
                    }
                }
            }
            return shape;
        }

        private static void SetSurroundingPixel(Vector2 foundPixel, Texture2D texture2d, ShapeInformation shapeInformation, int thickness, float minimumAlpha)
        {
            for (var i = (int)foundPixel.x - thickness; i <= foundPixel.x + thickness; i++)
            {
                for (var j = (int)foundPixel.y - thickness; j <= foundPixel.y + thickness; j++)
                {
                    // Parts of the square outside the texture are skipped, so shapes at the edge
                    // need no special case.
                    if (i >= 0 && j >= 0 && j < texture2d.height && i < texture2d.width)
                    {
                        // Both comparisons include the boundary: with thickness 0 a pixel of alpha
                        // exactly minimumAlpha marks itself, and any other opaque pixel marks
                        // nothing.
                        if (texture2d.GetPixel(i, j).a <= minimumAlpha)
                        {
                            shapeInformation.SetVisibility(i, j, true);
                        }
                    }
                }
            }
        }
    }
}
