// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        // Unity's built-in layers, then the project's user layers.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Throw", 14 }
        };

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
