/*
 * Static helpers that map a screen point into a canvas's space and shift a position so a rectangle
 * stays inside the main camera's pixel area.
 */
using UnityEngine;

namespace Assets.Scripts.UnityExtension.UI.Positioning
{
    public static class PositionHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// Only a Screen Space - Camera canvas converts the point to world space through the main
        /// camera, with z set to the canvas plane distance; other render modes get an unchanged
        /// copy.
        /// </summary>
        public static Vector3 Translate(Vector3 position, Canvas canvas)
        {
            var newPosition = new Vector3(position.x, position.y, position.z);

            if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                newPosition = Camera.main.ScreenToWorldPoint(position);
                newPosition.z = canvas.planeDistance;
            }
            return newPosition;
        }

        /// <summary>
        /// Each overflowing edge shifts the position back by its overflow: maxVectorX 1100 on a
        /// 1024-pixel-wide camera moves x left by 76, and minVectorY -20 moves y up by 20.
        /// </summary>
        public static Vector2 MoveIntoView(float minVectorX, float minVectorY, float maxVectorX, float maxVectorY, Vector2 position)
        {
            var x = position.x;
            var y = position.y;
            if (minVectorX < 0)
            {
                x -= minVectorX;
            }

            if (minVectorY < 0)
            {
                y -= minVectorY;
            }

            if (maxVectorY > Camera.main.pixelHeight)
            {
                y -= maxVectorY - Camera.main.pixelHeight;
            }

            if (maxVectorX > Camera.main.pixelWidth)
            {
                x -= maxVectorX - Camera.main.pixelWidth;
            }

            return new Vector3(x, y);
        }
        #endregion
    }
}
