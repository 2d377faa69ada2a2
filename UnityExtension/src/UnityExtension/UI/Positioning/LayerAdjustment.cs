/*
 * Exposes the sorting order and sorting layer of this object's Renderer as properties, for setting
 * from other code.
 */
namespace UnityExtension.UI.Positioning
{
    using UnityEngine;

    public class LayerAdjustment : MonoBehaviour
    {
        #region Campos Públicos

        /// <summary>
        /// The order in layer.
        /// </summary>
        public int OrderInLayer
        {
            // Each access looks the Renderer up again; without one on the object it throws.
            get { return this.gameObject.GetComponent<Renderer>().sortingOrder; }
            set { this.gameObject.GetComponent<Renderer>().sortingOrder = value; }
        }

        /// <summary>
        /// The Layer ID.
        /// </summary>
        public int SortingLayerID
        {
            get { return this.gameObject.GetComponent<Renderer>().sortingLayerID; }
            set { this.gameObject.GetComponent<Renderer>().sortingLayerID = value; }
        }
        #endregion
    }
}
