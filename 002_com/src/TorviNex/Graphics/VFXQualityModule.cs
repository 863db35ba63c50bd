/*
 * Per quality level, chooses between low and high effect detail and switches colour correction.
 * Defaults give high effects and colour correction on Ultra and High, low effects without it on
 * Medium and Low; InitialiseLevel overwrites both flags from config.
 */
using config = com.torvinex.orca.config;

namespace TorviNex.Graphics
{
    public class VFXQualityModule : QualityLevelModule
    {
        private bool[] LowLodEffect = new bool[QualityLevel.Count];
		private bool[] EnableColourCorrection = new bool[QualityLevel.Count];

        public VFXQualityModule()
        {
            LowLodEffect[QualityLevel.Ultra] = false;
		    LowLodEffect[QualityLevel.High] = false;
			LowLodEffect[QualityLevel.Medium] = true;
			LowLodEffect[QualityLevel.Low] = true;

			EnableColourCorrection[QualityLevel.Ultra] = true;
			EnableColourCorrection[QualityLevel.High] = true;
			EnableColourCorrection[QualityLevel.Medium] = false;
			EnableColourCorrection[QualityLevel.Low] = false;
			
        }

        public override void InitialiseLevel(raksha.RakshaItem settings, int level)
        {
            config.VFXScalingModule settingsPackage = settings as config.VFXScalingModule;
            if (settingsPackage != null)
            {
                LowLodEffect[level] = settingsPackage.LowLodEffects;
				EnableColourCorrection[level] = settingsPackage.ColourCorrection;
			}
        }

        public override void SetQualityLevel(int level)
        {
            // Low effects also switch the asset loader to its Low LOD; otherwise it is set back to
            // None.
            if (LowLodEffect[level])
            {
                EffectLOD.Instance.EffectLevel = EffectLOD.LOD.Low;
                AssetLoader.ActiveLOD = AssetLoader.LODs.Low;

            }
            else
            {
                EffectLOD.Instance.EffectLevel = EffectLOD.LOD.High;
                AssetLoader.ActiveLOD = AssetLoader.LODs.None;
            }

			// Sets colour correction's device-scaling switch for this level.
			ColourCorrection.EnabledByDeviceScaling = EnableColourCorrection[level];
		}

        public override System.Type GetRakshaType()
        {
            return typeof(config.VFXScalingModule);
        }
    }
}
