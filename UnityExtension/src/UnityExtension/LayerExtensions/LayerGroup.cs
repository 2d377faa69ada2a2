/*
 * A named, inspector-editable set of GameObjects whose renderers all receive the same sorting
 * layer and order in one call.
 */
using System;

namespace UnityExtension.LayerExtensions
{
    using UnityEngine;

    [Serializable]
    public class LayerGroup
    {
        #region Public Fields

        public string          Name;
        public GameObject[]    GameObjects;
   
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// A null array returns at once and null entries are skipped. Each renderer kind is looked
        /// up separately; a SpriteRenderer or MeshRenderer is also the object's Renderer, so the
        /// same component may be set more than once with identical values.
        /// </summary>
        public void UpdateLayerInformation(int sortinglayerId, int orderInLayer, string layerName)
        {            
            if (GameObjects == null)
            {
                return;
            }

            foreach (var gameObject in GameObjects)
            {
                if (gameObject == null)
                {                
                    continue;
                }

                var renderer = gameObject.GetComponent<Renderer>();
                if (renderer != null)
                {
                    // The name is set after the ID, so if the two refer to different layers the
                    // name decides the final layer.
                    renderer.sortingLayerID   = sortinglayerId;
                    renderer.sortingLayerName = layerName;
                    renderer.sortingOrder     = orderInLayer;
                }

                var particleSystem = gameObject.GetComponent<ParticleSystem>();
                // GetComponent on the particle system reads the same GameObject, so this reaches
                // the renderer the first block already set.
                if (particleSystem != null && particleSystem.GetComponent<Renderer>() != null)
                {
                    particleSystem.GetComponent<Renderer>().sortingLayerID = sortinglayerId;
                    particleSystem.GetComponent<Renderer>().sortingLayerName = layerName;
                    particleSystem.GetComponent<Renderer>().sortingOrder = orderInLayer;
                }

                var spriterenderer = gameObject.GetComponent<SpriteRenderer>();
                if (spriterenderer != null)
                {
                    spriterenderer.sortingLayerID   = sortinglayerId;
                    spriterenderer.sortingLayerName = layerName;
                    spriterenderer.sortingOrder     = orderInLayer;
                }
                var meshrenderer = gameObject.GetComponent<MeshRenderer>();
                if (meshrenderer != null)
                {
                    meshrenderer.sortingLayerID   = sortinglayerId;
                    meshrenderer.sortingLayerName = layerName;
                    meshrenderer.sortingOrder     = orderInLayer;
                }
            }
        }
        #endregion
    }
}
