// Stand-in for Unity's quality and shader settings: nothing is rendered, so they only hold what
// was set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public static class QualitySettings
    {
        public static int particleRaycastBudget = 256;
        public static int antiAliasing;
        public static float lodBias = 1f;
        public static int vSyncCount = 1;
        public static int masterTextureLimit;
        public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
    }

    public class Shader : Object
    {
        private static readonly HashSet<string> keywords = new HashSet<string>();

        public static int globalMaximumLOD = int.MaxValue;

        /// <summary>A blank shader of that name; no shader file is read.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static void EnableKeyword(string keyword) { keywords.Add(keyword); }

        public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    }
}
