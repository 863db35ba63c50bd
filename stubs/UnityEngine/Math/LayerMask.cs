// Stand-in for Unity's LayerMask (UnityEngine): 32-bit layer bit mask plus layer name lookup over Unity's built-in layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        // Built-in layer names; user layers (8..31) and the reserved 3, 6 and 7 are unnamed here.
        static readonly string[] s_LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_LayerNames.Length; i++) if (s_LayerNames[i] == layerName) return i;
            return -1;
        }
        // Unknown names are skipped.
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new System.ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
