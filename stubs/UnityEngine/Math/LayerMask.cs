// Stand-in for Unity's UnityEngine (engine not available here): LayerMask with the built-in layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int nextUserLayer = 8;

        // Built-in names keep Unity's numbers; any other name gets a stable user layer from 8 on.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layers)
            {
                int id;
                if (!layers.TryGetValue(layerName, out id))
                {
                    if (nextUserLayer > 31) return -1;
                    id = nextUserLayer++;
                    layers[layerName] = id;
                }
                return id;
            }
        }
    }
}
