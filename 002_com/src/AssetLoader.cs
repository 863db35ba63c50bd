using System;
using com.torvinex.assets;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the assets that the config names (a UnityAsset's name is its path under Resources, as no
/// asset bundles ship) and the views and art under Resources, and makes copies of loaded prefabs.
/// </summary>
public class AssetLoader
{
	/// <summary>
	/// Levels of detail of the assets: None loads each asset as named; Low loads an asset's low
	/// variant (its name with "_low", e.g. "vfx/Boost_low") where there is one.
	/// </summary>
	public enum LODs { None, Low }

	/// <summary>
	/// Set by the VFX quality module for the device's quality level.
	/// </summary>
	public static LODs ActiveLOD = LODs.None;

	private static AssetLoader instance;

	public static AssetLoader GetInstance()
	{
		if (instance == null)
		{
			instance = new AssetLoader();
		}
		return instance;
	}

	public Object Load(UnityAsset asset)
	{
		return Load<Object>(asset);
	}

	/// <summary>
	/// Null for no asset, an asset with no name, or one that does not load as a T. Below full detail
	/// the asset's variant for ActiveLOD is loaded where there is one.
	/// </summary>
	public T Load<T>(UnityAsset asset) where T : Object
	{
		if (asset == null || string.IsNullOrEmpty(asset.name))
		{
			return null;
		}
		if (ActiveLOD != LODs.None)
		{
			T variant = Resources.Load<T>(asset.name + "_" + ActiveLOD.ToString().ToLowerInvariant());
			if (variant != null)
			{
				return variant;
			}
		}
		return LoadResource<T>(asset.name);
	}

	/// <summary>
	/// The callback gets the loaded asset (or null) before this returns.
	/// </summary>
	public void LoadAsync(UnityAsset asset, Action<Object> callback)
	{
		callback(Load(asset));
	}

	public static Object LoadResource(string path)
	{
		return LoadResource<Object>(path);
	}

	public static T LoadResource<T>(string path) where T : Object
	{
		T loaded = Resources.Load<T>(path);
		if (loaded == null)
		{
			Logger.WarnCh(LogChannels.Resources, "Resource not found: " + path);
		}
		return loaded;
	}

	public static T Instantiate<T>(T original) where T : Object
	{
		return Object.Instantiate(original);
	}
}
