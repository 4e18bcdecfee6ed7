// Plain stand-in for the engine (UnityEngine): LayerMask, layer names and bit masks of the 32 layers.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // The engine's built-in layers; the host names its own layers with Host.RegisterLayer.
        private static readonly string[] builtInNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water" };
        internal static string[] names = NewNames();

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer's number, or −1 for a name no layer has.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        internal static string[] NewNames()
        {
            string[] layers = new string[32];
            Array.Copy(builtInNames, layers, builtInNames.Length);
            return layers;
        }
    }
}
