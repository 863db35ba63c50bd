/*
 * Sets the render resolution per quality level as a fraction of the screen size captured the first
 * time it is needed. Each level has a default scale and preferred DPI, which InitialiseLevel
 * overrides from config only with positive values; SetQualityLevel caps the scale on dense
 * screens, then calls Screen.SetResolution.
 */
using UnityEngine;

using config = com.torvinex.orca.config;

namespace TorviNex.Graphics
{
    public class ResolutionQualityModule : QualityLevelModule
    {
        private float[] ResolutionScale = new float[QualityLevel.Count];
        private int[] PreferredDpi = new int[QualityLevel.Count];

        /// <summary>
        /// Captured once so later SetResolution calls, which change Screen.width and height, do not
        /// shrink the base size further.
        /// </summary>
        private static Vector2? _originalResolution = null;
        public static Vector2 OriginalResolution
        {
            get
            {
                EnsureOriginalResSet();
                return _originalResolution.Value;
            }
        }

        public ResolutionQualityModule()
        {
            EnsureOriginalResSet();

            ResolutionScale[QualityLevel.Ultra] = 1f;
            ResolutionScale[QualityLevel.High] = 1f;
            ResolutionScale[QualityLevel.Medium] = 0.75f;
            ResolutionScale[QualityLevel.Low] = 0.75f;

            // A preferred DPI of 0 turns off DPI capping for that level.
            PreferredDpi[QualityLevel.Ultra] = 0;
            PreferredDpi[QualityLevel.High] = 400;
            PreferredDpi[QualityLevel.Medium] = 250;
            PreferredDpi[QualityLevel.Low] = 150;
        }

        public override void InitialiseLevel(raksha.RakshaItem settings, int level)
        {
            config.ResolutionGraphicsScalingModule settingsPackage = settings as config.ResolutionGraphicsScalingModule;
            if (settingsPackage != null)
            {
                // Zero or negative config values keep the default for the level.
                if (settingsPackage.scale > 0f)
                {
					ResolutionScale[level] = settingsPackage.scale;
				}

                if (settingsPackage.preferredDpi > 0)
                {
					PreferredDpi[level] = settingsPackage.preferredDpi;
				}
            }
        }

        public override void SetQualityLevel(int level)
        {
            float specScale = ResolutionScale[level];
            float calcScale = specScale;
			float screenRatio = 1f;

            int preferredDpi = PreferredDpi[level];
            // On a screen denser than the preferred DPI the scale drops to their ratio, never
            // below 0.333. Example: Medium 0.75 with preferred 250 on a 500 DPI screen gives ratio
            // 0.5, so 1920x1080 becomes 960x540.
            if (preferredDpi > 0 && Screen.dpi > preferredDpi)
            {
				screenRatio = Mathf.Max(0.333f, (float)preferredDpi / Screen.dpi);
				calcScale = Mathf.Min(specScale, screenRatio);
            }

            // The float-to-int cast truncates any fraction.
            int scaledWidth = (int)(OriginalResolution.x * calcScale);
            int scaledHeight = (int)(OriginalResolution.y * calcScale);

            if (JBConsole.instance)
            {
                // Console base DPI rises as scale falls; a scale of 0.5 gives 200.
                JBConsole.instance.BaseDPI = Mathf.RoundToInt(100f / calcScale);
            }

			Logger.Info($"SetResolution: {scaledWidth}x{scaledHeight}, scale: {calcScale}({specScale} vs {screenRatio}), original: {OriginalResolution.x}x{OriginalResolution.y}");
            Screen.SetResolution(scaledWidth, scaledHeight, Screen.fullScreen);
        }

        public override System.Type GetRakshaType()
        {
            return typeof(config.ResolutionGraphicsScalingModule);
        }

		private static void EnsureOriginalResSet()
		{
			if (_originalResolution == null)
			{
				_originalResolution = new Vector2(Screen.width, Screen.height);
			}
		}
    }
}
