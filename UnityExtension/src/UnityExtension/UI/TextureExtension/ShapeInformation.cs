/*
 * A grid of per-pixel flags built row by row: one row per y, each holding width pixels, all
 * starting unmarked.
 */
namespace UnityExtension.UI.TextureExtension
{
    using System.Collections.Generic;

    using UnityEngine;

    public class ShapeInformation
    {
        public readonly List<ShapeInformationRow> shapeInformationRows;

        public ShapeInformation(int width, int height)
        {
            this.shapeInformationRows = new List<ShapeInformationRow>();

            for (var i = 0;i < height; i++)
            {
                this.shapeInformationRows.Add(new ShapeInformationRow(width, i));
            }
        }

        /// <summary>
        /// A y past the last row gives null instead of throwing; a valid y passes x on to the row's
        /// own check.
        /// </summary>
        public PixelInformation GetPixelInformation(int x, int y)
        {
            if (this.shapeInformationRows.Count <= y)
            {
                return null;
            }
            return this.shapeInformationRows[y].Get(x);
        }

        /// <summary>
        /// Same bound on y; an out-of-range y is ignored.
        /// </summary>
        public void SetVisibility(int x, int y, bool isVisible)
        {
            if (this.shapeInformationRows.Count <= y)
            {
                return;
            }
            this.shapeInformationRows[y].SetVisibility(x, isVisible);
        }

        public IEnumerable<ShapeInformationRow> ShapeInformationRows => this.shapeInformationRows;
    }
}
