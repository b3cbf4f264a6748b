// Stand-in for UnityEngine.LayerMask (engine stand-in): layer bits and names from the project's layer table.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A bit mask of layers. Layer names come from the project's Layers.txt beside the program
    /// (in ProjectSettings/, where the build copies it), one "index name" a line; a name missing
    /// from the table is layer -1 and adds nothing to a mask.
    /// </summary>
    public struct LayerMask
    {
        private int m_Mask;

        private static Dictionary<int, string> _names;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            foreach (KeyValuePair<int, string> pair in Names)
            {
                if (pair.Value == layerName)
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        /// <summary>The layer's name, or "" when the layer has none.</summary>
        public static string LayerToName(int layer)
        {
            string name;
            return Names.TryGetValue(layer, out name) ? name : "";
        }

        private static Dictionary<int, string> Names
        {
            get
            {
                if (_names == null)
                {
                    var names = new Dictionary<int, string>();
                    string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string trimmed = line.Trim();
                            int space = trimmed.IndexOf(' ');
                            int index;
                            if (space > 0 && int.TryParse(trimmed.Substring(0, space), out index))
                            {
                                names[index] = trimmed.Substring(space + 1).Trim();
                            }
                        }
                    }
                    _names = names;
                }
                return _names;
            }
        }
    }
}
