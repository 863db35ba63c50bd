/*
 * Graphics settings modules that each keep one value per quality level, in arrays indexed 0 (Low)
 * to 3 (Ultra). Each module starts from built-in defaults set in its constructor. InitialiseLevel
 * overwrites one level when it receives a config item of the matching type. SetQualityLevel then
 * pushes the stored value for a level into Unity's QualitySettings or Application. GetRakshaType
 * names the config type that PlatformQualityLevel uses to pair each module with its settings.
 */
using com.torvinex.orca.config;

namespace TorviNex.Graphics
{

	/// <summary>
	/// The level constants are also the array indices for every per-level array below, and Names is
	/// in the same order, so Names[i] is the config id looked up for level i; changing a value or
	/// Count means resizing those arrays and keeping Names in step.
	/// </summary>
	public static class QualityLevel
	{

		public static readonly int Ultra = 3;
		public static readonly int High = 2;
		public static readonly int Medium = 1;
		public static readonly int Low = 0;

		/// <summary>
		/// Handy to loop over total number of quality levels
		/// </summary>
		public static readonly int Count = 4;

		/// <summary>
		/// Names of levels
		/// </summary>
		public static readonly string[] Names = new string[] { "Low", "Medium", "High", "Ultra" };
	}

	public class ParticleQualityModule : QualityLevelModule
	{
		int[] RaycastBudget = new int[QualityLevel.Count];

		public ParticleQualityModule()
		{
			this.RaycastBudget[QualityLevel.Ultra] = 32;
			this.RaycastBudget[QualityLevel.High] = 16;
			this.RaycastBudget[QualityLevel.Medium] = 8;
			this.RaycastBudget[QualityLevel.Low] = 4;
		}

		public override void InitialiseLevel(raksha.RakshaItem settings, int level)
		{
			// A settings item of another type leaves the constructor default for this level in
			// place.
			ParticleGraphicsScalingModule particleModel = settings as ParticleGraphicsScalingModule;

			if ( particleModel != null )
				this.RaycastBudget[level] = particleModel.particleRayCastBudget;
		}

		/// <summary>
		/// Reads the array directly, so the level must be in 0..3 or indexing throws, and config
		/// values only take effect if InitialiseLevel ran before this call.
		/// </summary>
		public override void SetQualityLevel(int level)
		{
			UnityEngine.QualitySettings.particleRaycastBudget = this.RaycastBudget[level];
		}
		
		public override System.Type GetRakshaType()
		{
			return typeof(ParticleGraphicsScalingModule);
		}
	}

	public class AntiAliasingQualityModule : QualityLevelModule
	{
		int[] SampleCount = new int[QualityLevel.Count];
		
		public AntiAliasingQualityModule()
		{
			this.SampleCount[QualityLevel.Ultra] = 4;
			this.SampleCount[QualityLevel.High] = 2;
			this.SampleCount[QualityLevel.Medium] = 0;
			this.SampleCount[QualityLevel.Low] = 0;
		}
		
		public override void InitialiseLevel(raksha.RakshaItem settings, int level)
		{
			AntiAliasingGraphicsScalingModule aaModel = settings as AntiAliasingGraphicsScalingModule;
			
			if ( aaModel != null )
				this.SampleCount[level] = GetSampleCount(aaModel.sampleCount);
		}

		/// <summary>
		/// Maps the config enum to a multisample count, e.g. Four gives 4; any value not listed
		/// falls back to 0, which turns anti-aliasing off.
		/// </summary>
		int GetSampleCount(AASampleCount sampleCount)
		{
			switch ( sampleCount )
			{
			case global::com.torvinex.orca.config.AASampleCount.Off:
				return 0;
			case global::com.torvinex.orca.config.AASampleCount.Two:
				return 2;
			case global::com.torvinex.orca.config.AASampleCount.Four:
				return 4;
			case global::com.torvinex.orca.config.AASampleCount.Eight:
				return 8;
			default:
				return 0;
			}
		}
		
		public override void SetQualityLevel(int level)
		{
			UnityEngine.QualitySettings.antiAliasing = this.SampleCount[level];
		}
		
		public override System.Type GetRakshaType()
		{
			return typeof(AntiAliasingGraphicsScalingModule);
		}
	}

	public class CameraClippingModule : QualityLevelModule
	{
		/// <summary>
		/// Nears the distance in metres
		/// </summary>
		public float NearDistance = 80;

		/// <summary>
		/// Middles the distance in metres
		/// </summary>
		public float MiddleDistance = 250;

		/// <summary>
		/// Fars the distance in metres
		/// </summary>
		public float FarDistance = 1000;

		/// <summary>
		/// Holds one config item per level; a level never initialised, or given an item of another
		/// type, stays null and SetQualityLevel then changes nothing.
		/// </summary>
		private CameraClipScalingModule[] settings = new CameraClipScalingModule[QualityLevel.Count];

		public CameraClippingModule () {}

		public override void InitialiseLevel (raksha.RakshaItem setting, int level)
		{
			settings[level] = setting as CameraClipScalingModule;
		}

		public override void SetQualityLevel (int level)
		{
			CameraClipScalingModule setting = settings[level];
			if (setting == null)
			{
				return;
			}
			// Only positive values replace a distance, so a zero or negative entry keeps whatever
			// the previously applied level or the field default left; e.g. switching from a level
			// with far 1500 to one with far 0 leaves FarDistance at 1500.
			if (setting.near > 0)
			{
				NearDistance = setting.near;
			}
			if (setting.mid > 0)
			{
				MiddleDistance = setting.mid;
			}
			if (setting.far > 0)
			{
				FarDistance = setting.far;
			}
		}

		public override System.Type GetRakshaType ()
		{
			return typeof(CameraClipScalingModule);
		}
	}
	public class GeometryQualityModule : QualityLevelModule
	{
		float[] LODBias = new float[QualityLevel.Count];
		UnityEngine.BlendWeights[] BlendWeightCounts = new UnityEngine.BlendWeights[QualityLevel.Count];
		
		public GeometryQualityModule()
		{
			this.LODBias[QualityLevel.Ultra] = 2f;
			this.LODBias[QualityLevel.High] = 1.5f;
			this.LODBias[QualityLevel.Medium] = 1f;
			this.LODBias[QualityLevel.Low] = 0.5f;
			this.BlendWeightCounts[QualityLevel.Ultra] = UnityEngine.BlendWeights.FourBones;
			this.BlendWeightCounts[QualityLevel.High] = UnityEngine.BlendWeights.TwoBones;
			this.BlendWeightCounts[QualityLevel.Medium] = UnityEngine.BlendWeights.TwoBones;
			this.BlendWeightCounts[QualityLevel.Low] = UnityEngine.BlendWeights.OneBone;
		}
		
		public override void InitialiseLevel(raksha.RakshaItem settings, int level)
		{
			GeometryGraphicsScalingModule geoModule = settings as GeometryGraphicsScalingModule;
			
			if (geoModule != null)
			{
				this.LODBias[level] = geoModule.lodBias;
				this.BlendWeightCounts[level] = GetBlendWeight(geoModule.blendWeights);
			}
		}

		/// <summary>
		/// Config values not listed fall back to FourBones.
		/// </summary>
		UnityEngine.BlendWeights GetBlendWeight(BlendWeightCount weight)
		{
			switch ( weight )
			{
			case global::com.torvinex.orca.config.BlendWeightCount.One:
				return UnityEngine.BlendWeights.OneBone;
			case global::com.torvinex.orca.config.BlendWeightCount.Two:
				return UnityEngine.BlendWeights.TwoBones;
			case global::com.torvinex.orca.config.BlendWeightCount.Four:
				return UnityEngine.BlendWeights.FourBones;
			default:
				return UnityEngine.BlendWeights.FourBones;
			}
		}
		
		public override void SetQualityLevel(int level)
		{
			UnityEngine.QualitySettings.lodBias = this.LODBias[level];
		}
		
		public override System.Type GetRakshaType()
		{
			return typeof(GeometryGraphicsScalingModule);
		}
	}

	public class RefreshRateModule : QualityLevelModule
	{
		int[] RefreshRate = new int[QualityLevel.Count];

        /// <summary>
        /// Static, so the cap switch and the last applied rate are shared by all instances and
        /// survive PlatformQualityLevel.Initialise rebuilding its module list.
        /// </summary>
        private static bool _DisableCap = false;

        // Rate of the last applied level; -1 is the platform default frame rate.
        private static int _LevelRate = -1;

        public static bool DisableCap
        {
            get
            {
                return _DisableCap;
            }
            // Setting DisableCap sets the frame rate target to 999. Clearing it restores the rate
            // of the last applied level.
            set
            {
                _DisableCap = value;

                UnityEngine.Application.targetFrameRate = value ? 999 : _LevelRate;
            }
        }
		
		public RefreshRateModule()
		{
			this.RefreshRate[QualityLevel.Ultra] = 60;
			this.RefreshRate[QualityLevel.High] = 60;
			this.RefreshRate[QualityLevel.Medium] = 30;
			this.RefreshRate[QualityLevel.Low] = 30;
		}
		
		public override void InitialiseLevel(raksha.RakshaItem settings, int level)
		{
			RefreshRateGraphicsScalingModule refreshRateModule = settings as RefreshRateGraphicsScalingModule;
			
			if (refreshRateModule != null)
				this.RefreshRate[level] = GetRefreshRate(refreshRateModule.fps);
		}
		
		/// <summary>
		/// Enum values not listed fall back to 30 frames per second.
		/// </summary>
		int GetRefreshRate(global::com.torvinex.orca.config.RefreshRate refreshRate)
		{
			switch ( refreshRate )
			{
			case global::com.torvinex.orca.config.RefreshRate.Thirty:
				return 30;
			case global::com.torvinex.orca.config.RefreshRate.Sixty:
				return 60;
			case global::com.torvinex.orca.config.RefreshRate.OneHunderedAndTwenty:
				return 120;
			default:
				return 30;
			}
		}
		
		/// <summary>
		/// The level's rate is recorded even while the cap is disabled, so clearing DisableCap
		/// later restores it; e.g. applying Medium sets _LevelRate to 30 while the target stays
		/// 999.
		/// </summary>
		public override void SetQualityLevel(int level)
		{
            _LevelRate = this.RefreshRate[level];
            if(!DisableCap)
            {
                UnityEngine.Application.targetFrameRate = this.RefreshRate[level];
            }
		}
		
		public override System.Type GetRakshaType()
		{
			return typeof(RefreshRateGraphicsScalingModule);
		}
	}

}
