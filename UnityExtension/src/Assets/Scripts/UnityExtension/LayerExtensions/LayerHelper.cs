/*
 * Returns six sorting layer names, hard-coded in a fixed order, as a new array on each call.
 */
using UnityEngine;

namespace Assets.Scripts.UnityExtension.LayerExtensions
{
    public static class LayerHelper
    {
        public static string[] GetSortingLayerNames()
        {
            return new[] { "Default", "Background", "Background 2", "Middleground", "Foreground", "UI Layer" };            
        }
    }
}
