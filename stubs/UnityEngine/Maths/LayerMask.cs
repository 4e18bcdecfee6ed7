// Plain stand-in for the engine (UnityEngine): LayerMask, the built-in layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // The engine's built-in layers.
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water" };

        // The layer's number, or −1 for a name no layer has.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }
}
