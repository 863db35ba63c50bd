using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using com.torvinex.orca.config;

namespace TorviNex.Graphics
{
	/// <summary>
	/// Use to create instances of graphics level classes
	/// </summary>
	public static class QualityLevelModuleFactory
	{
		/// <summary>
		/// Records the various Raksha Module Types that are associated with these
		/// settings objects
		/// </summary>
		private static Dictionary<Type, Type> Modules = new Dictionary<Type, System.Type>();

		/// <summary>
		/// Register the association between a module type and its associated Raksha type
		/// </summary>
		/// <typeparam name="ModuleType"> The type of the module class </typeparam>
		public static void Register<ModuleType>()
		where ModuleType : QualityLevelModule
		{
			Type moduleType = typeof(ModuleType);
			// The module is built once through its parameterless constructor, just to ask which
			// settings type it maps to. Each module type therefore needs a public parameterless
			// constructor.
			MethodInfo methodInfo = moduleType.GetMethod("GetRakshaType");
			if ( methodInfo != null )
			{
				object obj = Activator.CreateInstance(moduleType);
				Type rakshaType = methodInfo.Invoke(obj, null) as Type;
				// Dictionary.Add throws if two modules report the same settings type, so each
				// settings type can map to only one module.
				QualityLevelModuleFactory.Modules.Add(rakshaType, moduleType);
			}
		}

		/// <summary>
		/// Creates an instance of the corresponding module type for the given
		/// type of raksha settings instance.
		/// 
		/// E.g. Pass this function an instance of a shader raksha type and it will
		/// return an instance of a shader module.
		/// </summary>
		/// <param name="moduleSettings"> The raksha settings specifying which module to create.</param>
		/// <typeparam name="RakshaType">The 1st type parameter.</typeparam>
		public static QualityLevelModule Create<RakshaType>(RakshaType moduleSettings)
		{
			// The lookup uses the runtime type, so a subclass of a registered settings type finds
			// no module and gets null.
			Type moduleSettingsType = moduleSettings.GetType();
			if ( QualityLevelModuleFactory.Modules.ContainsKey(moduleSettingsType) )
			{
				Type qualityLevelModule = QualityLevelModuleFactory.Modules[moduleSettingsType];
				return (Activator.CreateInstance(qualityLevelModule) as QualityLevelModule);
			}
			
			return null;
		}
	}

	/// <summary>
	/// Maintains all of the quality level modules and exposes functions to allow
	/// graphics quality levels to be manipulated globally
	/// </summary>
	public static class PlatformQualityLevel
	{
		/// <summary>
		/// The value of the platform quality level
		/// </summary>
		public static int Level { get { return PlatformQualityLevel.CurrentPlatformLevel; } }

		/// <summary>
		/// The current platform quality setting
		/// </summary>
		private static int CurrentPlatformLevel = -1;

		/// <summary>
		/// List of all of the quality level modules that we have registered this platform
		/// session
		/// </summary>
		private static List<QualityLevelModule> Modules = new List<QualityLevelModule>();

		/// <summary>
		/// Flag that indicates whether we've registered the quality level modules yet
		/// </summary>
		private static bool ModulesRegistered = false;

		/// <summary>
		/// Set the platform quality level to the supplied value.
		/// </summary>
		/// <param name="level">Level.</param>
		public static void Set(int level)
		{
			// Don't bother if the level is the same
			if ( PlatformQualityLevel.CurrentPlatformLevel != level )
			{
				// Only a changed level runs the modules, so Initialise resets the level to -1 to
				// make the next Set apply.
				PlatformQualityLevel.CurrentPlatformLevel = level;

				Logger.Info("PlatformQualityLevel set to " + level);

                // To aid with handling options changes
                DeviceSettings.GraphicsLevel = PlatformQualityLevel.CurrentPlatformLevel;

                // Configure the platform settings for the new quality level
				for ( int i = 0; i < PlatformQualityLevel.Modules.Count; i++ )
				{
					PlatformQualityLevel.Modules[i].SetQualityLevel(PlatformQualityLevel.CurrentPlatformLevel);
				}

			}
		}

        public static void Apply(int level = -1)
        {
            // -1 means the level is picked from the device hardware, not from the caller.
            int targetLevel = level != -1 ? level : CalculateQualityLevel();
            Set(targetLevel);
        }

        private static int CalculateQualityLevel()
        {
            // Force ultra graphics in the editor
            if (Application.isEditor)
            {
                return QualityLevel.Ultra;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (SystemInfo.systemMemorySize >= 1500)
                {
                    // >= 1.5gb RAM is one of the better devices (iPhone 5 and above from what I can tell)
                    if (Screen.height >= 1200)
                    {
                        return QualityLevel.High; // retina when scaled
                    }
                    else
                    {
                        return QualityLevel.Ultra;
                    }
                }
                else if (SystemInfo.systemMemorySize >= 800)
                {
                    // >= 0.8gb RAM conventionally indicates an ipad full or not (or a 4s)
                    // if things are unknown we default to medium
                    string deviceModel =  SystemInfo.deviceModel;
                    if (deviceModel.StartsWith("iPhone7") || deviceModel == "iPad4,1" || deviceModel == "iPad4,2" || deviceModel == "iPad4,3")
                    {
                        return QualityLevel.High;
                    }
                    else
                    {
                        return QualityLevel.Medium;
                    }
                }
                else
                {
                    return QualityLevel.Low;
                }
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                const int gb = 1000; // device list quotes SI Ram sizes for whatever reason despite android being base 2 magnitude
                // Conventionally 1gb RAM is sufficient however i've seen some evidence that can it range at <= 1024 (never has to be > 1024)
                if (SystemInfo.graphicsMemorySize > gb && SystemInfo.systemMemorySize > 2.5f * gb)
                {
                    return QualityLevel.High;
                }
                else if (SystemInfo.graphicsMemorySize > 0.5f * gb)
                {
                    return QualityLevel.Medium;
                }
                else
                {
                    return QualityLevel.Low;
                }
            }
            else // desktop
            {
                return QualityLevel.High;
            }
        }

        public static void Initialise()
        {
            RegisterModules();

            // Reset the current level so we can reconfigure (e.g we may do this if we change the configuration XML)
            // Note that we do this to force an update, moved it out of Set else it would clobber profile settings
            PlatformQualityLevel.CurrentPlatformLevel = -1;

            GraphicsScalingModules[] graphicsScalings = new GraphicsScalingModules[QualityLevel.Count];
            for (int i = 0; i < QualityLevel.Count; ++i)
            {
                // Each level's settings come from the game data by level name, falling back to the
                // baked shared config when missing.
                graphicsScalings[i] = Config.GameHandle.Data.GetGraphicsScalingById(QualityLevel.Names[i]);
                if (graphicsScalings[i] == null)
                {
                    graphicsScalings[i] = Config.SharedBaked.GetGraphicsScalingById(QualityLevel.Names[i]);
                }
            }

            // Reset the modules in case we haven't yet and in case we want to reconfigure them after modifying the XML settings
            if (graphicsScalings[0] != null)
            {
                Modules.Clear();
                // Modules whose settings are omitted from the XML are not created.
                AddModule<TextureGraphicsScalingModule>(graphicsScalings[0].textures);
                AddModule<RefreshRateGraphicsScalingModule>(graphicsScalings[0].refreshRate);
                AddModule<GeometryGraphicsScalingModule>(graphicsScalings[0].geometry);
                AddModule<ParticleGraphicsScalingModule>(graphicsScalings[0].particles);
                AddModule<AntiAliasingGraphicsScalingModule>(graphicsScalings[0].antiAliasing);
                AddModule<ShaderGraphicsScalingModule>(graphicsScalings[0].shaderLOD);
                AddModule<ResolutionGraphicsScalingModule>(graphicsScalings[0].resolution);
                AddModule<CameraClipScalingModule>(graphicsScalings[0].cameraClipping);
                AddModule<VFXScalingModule>(graphicsScalings[0].vfx);

                for (int i = 0; i < QualityLevel.Count; ++i)
                {
                    InitialiseModuleLevel<TextureGraphicsScalingModule>(graphicsScalings[i].textures, i);
                    InitialiseModuleLevel<RefreshRateGraphicsScalingModule>(graphicsScalings[i].refreshRate, i);
                    InitialiseModuleLevel<GeometryGraphicsScalingModule>(graphicsScalings[i].geometry, i);
                    InitialiseModuleLevel<ParticleGraphicsScalingModule>(graphicsScalings[i].particles, i);
                    InitialiseModuleLevel<AntiAliasingGraphicsScalingModule>(graphicsScalings[i].antiAliasing, i);
                    InitialiseModuleLevel<ShaderGraphicsScalingModule>(graphicsScalings[i].shaderLOD, i);
                    InitialiseModuleLevel<ResolutionGraphicsScalingModule>(graphicsScalings[i].resolution, i);
                    InitialiseModuleLevel<CameraClipScalingModule>(graphicsScalings[i].cameraClipping, i);
                    InitialiseModuleLevel<VFXScalingModule>(graphicsScalings[i].vfx, i);
                }
            }
        }

		/// <summary>
		/// Add a quality level module built from the supplied raksha data instance
		/// </summary>
		/// <typeparam name="RakshaData">The 1st type parameter.</typeparam>
        private static void AddModule<RakshaData>(RakshaData data) where RakshaData:raksha.RakshaItem
        {
			if ( data != null )
			{
				QualityLevelModule module = QualityLevelModuleFactory.Create<RakshaData>(data);
				PlatformQualityLevel.Add(module);
			}
        }

        /// <summary>
        /// Initialise the specific setting for the given module level
        /// </summary>
        /// <typeparam name="RakshaData">The 1st type parameter.</typeparam>
        private static void InitialiseModuleLevel<RakshaData>(RakshaData data, int level) where RakshaData:raksha.RakshaItem
        {
			if ( data != null )
			{
				Type rakshaType = data.GetType();
				QualityLevelModule module = PlatformQualityLevel.Modules.Find ( delegate(QualityLevelModule t) {
					return (t.GetRakshaType() == rakshaType);
				});

				// Find returns null when the Low settings had no module for this type, and
				// that level's settings are then skipped.
				if ( module != null )
				{
					module.InitialiseLevel(data, level);
				}
			}
        }

		/// <summary>
		/// Register all of the quality level modules. After calling this the list of available
		/// modules can be used as a factory for new instances of those modules.
		/// </summary>
		private static void RegisterModules()
		{
			// Added once, these are part of the game code, not part of the game config
			if ( !ModulesRegistered )
			{
				// These register module types against settings types so the factory can build
				// them. The flag stops a second registration, which would throw on the duplicate
				// keys.
				QualityLevelModuleFactory.Register<TextureQualityModule>();
				QualityLevelModuleFactory.Register<GeometryQualityModule>();
				QualityLevelModuleFactory.Register<ShaderQualityModule>();
				QualityLevelModuleFactory.Register<RefreshRateModule>();
				QualityLevelModuleFactory.Register<ParticleQualityModule>();
				QualityLevelModuleFactory.Register<AntiAliasingQualityModule>();
				QualityLevelModuleFactory.Register<ResolutionQualityModule>();
				QualityLevelModuleFactory.Register<CameraClippingModule>();
				QualityLevelModuleFactory.Register<VFXQualityModule>();

				PlatformQualityLevel.ModulesRegistered = true;
			}
		}

		/// <summary>
		/// Add a quality level module to the system
		/// </summary>
		/// <param name="module">An instance of the module.</param>
		private static void Add( QualityLevelModule module )
		{
			PlatformQualityLevel.Modules.Add(module);
		}

		/// <summary>
		/// Add a quality level module to the system; returns the created instance
		/// </summary>
		/// <typeparam name="ModuleType">Careful! Data types using generics tend to be quite inflexible due to code being dynamically generated
		///															this leads to large binary and longer compile times. Avoiding generics wherever possible is reccomended.</typeparam>
		private static ModuleType Add<ModuleType>() where ModuleType:QualityLevelModule, new()
		{
			ModuleType module = new ModuleType();
			PlatformQualityLevel.Add(module);
			return module;
		}

		/// <summary>
		/// Find a module by its type.
		/// </summary>
		/// <returns>The find.</returns>
		/// <typeparam name="MODULE_TYPE">Careful! Data types using generics tend to be quite inflexible due to code being dynamically generated
		///															this leads to large binary and longer compile times. Avoiding generics wherever possible is reccomended.</typeparam>
		public static MODULE_TYPE Find<MODULE_TYPE>() where MODULE_TYPE:QualityLevelModule
		{
			// Returns the first module of the type, or null if none is registered.
			return PlatformQualityLevel.Modules.Find( delegate(QualityLevelModule m) { return m is MODULE_TYPE; } ) as MODULE_TYPE;
		}
	}
}
