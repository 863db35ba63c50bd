/*
 * Per quality level, sets the global texture mip limit and anisotropic filtering. Defaults use
 * full-size textures with filtering on Ultra and drop one mip per level lower, with filtering only
 * on Ultra and High.
 */
using UnityEngine;

using config = com.torvinex.orca.config;

namespace TorviNex.Graphics
{
    public class TextureQualityModule : QualityLevelModule
    {
        private bool[] AnisoFilteringEnabled = new bool[QualityLevel.Count];
        private int[] LargestMipToUse = new int[QualityLevel.Count];

        public TextureQualityModule()
        {
            AnisoFilteringEnabled[QualityLevel.Ultra] = true;
            AnisoFilteringEnabled[QualityLevel.High] = true;
            AnisoFilteringEnabled[QualityLevel.Medium] = false;
            AnisoFilteringEnabled[QualityLevel.Low] = false;

            // 0 means full-size textures; each step skips one more mip level, halving width and
            // height.
            LargestMipToUse[QualityLevel.Ultra] = 0;
            LargestMipToUse[QualityLevel.High] = 1;
            LargestMipToUse[QualityLevel.Medium] = 2;
            LargestMipToUse[QualityLevel.Low] = 3;
        }

        public override void InitialiseLevel(raksha.RakshaItem settings, int level)
        {
            config.TextureGraphicsScalingModule settingsPackage = settings as config.TextureGraphicsScalingModule;
            if (settingsPackage != null)
            {
                // Both values are overwritten unconditionally, so config values of 0 or false do
                // apply.
                AnisoFilteringEnabled[level] = settingsPackage.anisoFilteringEnabled;
                LargestMipToUse[level] = settingsPackage.largestMipToUse;
            }
        }

        public override void SetQualityLevel(int level)
        {
            QualitySettings.masterTextureLimit = LargestMipToUse[level];
            QualitySettings.anisotropicFiltering = AnisoFilteringEnabled[level] ? AnisotropicFiltering.Enable : AnisotropicFiltering.Disable;
        }

        public override System.Type GetRakshaType()
        {
            return typeof(config.TextureGraphicsScalingModule);
        }
    }
}
