/*
 * One row of pixel flags, each pixel storing its own x and the row's y, so a pixel can be drawn
 * without knowing its list position.
 */
namespace UnityExtension.UI.TextureExtension
{
    using System.Collections.Generic;

    using UnityEngine;

    public class ShapeInformationRow
    {
        private readonly List<PixelInformation> pixelInformation;

        public ShapeInformationRow(int width, int rowIndex)
        {
            this.pixelInformation = new List<PixelInformation>();

            for (var i = 0; i < width; i++)
            {
                this.pixelInformation.Add(new PixelInformation(new Vector2(i, rowIndex), false));
            }
        }

        /// <summary>
        /// An x at or past the width gives null.
        /// </summary>
        public PixelInformation Get(int x)
        {
            if (this.pixelInformation.Count <= x)
            {
                return null;
            }
            return this.pixelInformation[x];
        }

        /// <summary>
        /// An x at or past the width is ignored, so the row is left as it was.
        /// </summary>
        public void SetVisibility(int x, bool isVisibile)
        {
            if (this.pixelInformation.Count <= x)
            {
                return;
            }
            this.Get(x).Visibile = isVisibile;
        }

        public IEnumerable<PixelInformation> PixelInformations => this.pixelInformation;
    }
}
