/*
 * Per quality level, sets Shader.globalMaximumLOD and switches global shader keywords on and off.
 * Defaults are LOD 1000, 800, 600 and 500 with empty keyword lists; InitialiseLevel overwrites the
 * LOD and appends comma-separated keyword names from config.
 */
using UnityEngine;
using System.Collections.Generic;

using config = com.torvinex.orca.config;

namespace TorviNex.Graphics
{
    public class ShaderQualityModule : QualityLevelModule
    {
        private int[] MaximumShaderLOD = new int[QualityLevel.Count];
        private List<string>[] EnabledKeywords = new List<string>[QualityLevel.Count];
        private List<string>[] DisabledKeywords = new List<string>[QualityLevel.Count];

        public ShaderQualityModule()
        {
            MaximumShaderLOD[QualityLevel.Ultra] = 1000;
            MaximumShaderLOD[QualityLevel.High] = 800;
            MaximumShaderLOD[QualityLevel.Medium] = 600;
            MaximumShaderLOD[QualityLevel.Low] = 500;

            for (int i = 0; i < QualityLevel.Count; ++i)
            {
                EnabledKeywords[i] = new List<string>();
                DisabledKeywords[i] = new List<string>();
            }
        }

        public override void InitialiseLevel(raksha.RakshaItem settings, int level)
        {
            config.ShaderGraphicsScalingModule settingsPackage = settings as config.ShaderGraphicsScalingModule;
            if (settingsPackage != null)
            {
				MaximumShaderLOD[level] = settingsPackage.LOD;
                // AddRange appends, so initialising the same level twice accumulates entries; both
                // keyword strings must be non-null.
                EnabledKeywords[level].AddRange(settingsPackage.enabledKeywords.Split(','));
                DisabledKeywords[level].AddRange(settingsPackage.disabledKeywords.Split(','));
            }
        }

        public override void SetQualityLevel(int level)
        {
            // Subshaders whose LOD exceeds this value are not used.
            Shader.globalMaximumLOD = MaximumShaderLOD[level];

            // Enables run before disables, so a keyword listed in both ends up disabled; keywords
            // set by an earlier level stay as they were unless listed here.
            List<string> enabledKeywordsForLevel = EnabledKeywords[level];
            for (var i = 0; i < enabledKeywordsForLevel.Count; i++)
            {
                Shader.EnableKeyword(enabledKeywordsForLevel[i]);
            }

            List<string> disabledKeywordsForLevel = DisabledKeywords[level];
            for (var i = 0; i < disabledKeywordsForLevel.Count; i++)
            {
                Shader.DisableKeyword(disabledKeywordsForLevel[i]);
            }
        }

        public override System.Type GetRakshaType()
        {
            return typeof(config.ShaderGraphicsScalingModule);
        }
    }
}
