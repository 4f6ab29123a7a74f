// Stand-in for UnityEngine.LayerMask: a 32-bit layer set, with the layer name table (Unity's built-in
// layers plus the game's; PlayerLoop.SetLayerName lets the host add more).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        internal static readonly string[] s_Names = new string[32];
        static LayerMask() { ResetNames(); }

        internal static void ResetNames()
        {
            Array.Clear(s_Names, 0, 32);
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water"; s_Names[5] = "UI";
            s_Names[8] = "Player"; s_Names[9] = "Enemy";
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : ""; }
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (s_Names[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }
}
