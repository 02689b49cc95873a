// Stand-in for UnityEngine.LayerMask: layer names to numbers (the project's layer table).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Layer lookup by name.</summary>
    public struct LayerMask
    {
        /// <summary>Unity's built-in layers plus the project's: "Unit" is GameDef.UNIT_LAYER (8);
        /// "NoCollide" takes 14, the first layer the game's constants leave free.</summary>
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "UI", 5 }, { "Unit", 8 }, { "NoCollide", 14 }
        };

        /// <summary>The layer number of a name, or -1 for a name the project does not define.</summary>
        public static int NameToLayer(string layerName)
        {
            return layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }
}
