/*
 * Moves its object to the mouse each frame, converting the mouse's pixel position for the nearest
 * parent canvas.
 */
namespace UnityExtension.UI.Animation
{
    using Assets.Scripts.UnityExtension.UI.Positioning;

    using UnityEngine;

    public class FollowMouse : MonoBehaviour
    {
        #region Fields

        private Canvas parentCanvas;

        #endregion
        
        #region Properties

        private Canvas ParentCanvas
        {
            get
            {
                // Found once and cached; with no parent canvas this stays null and the lookup
                // repeats each frame.
                if (this.parentCanvas == null)
                {
                    this.parentCanvas = this.GetComponentInParent<Canvas>();
                }
                return this.parentCanvas;
            }
        }
        #endregion

        #region Public Methods and Operators

        public void Update()
        {
            this.transform.position = PositionHelper.Translate(Input.mousePosition, this.ParentCanvas);
        }
        #endregion
    }
}
