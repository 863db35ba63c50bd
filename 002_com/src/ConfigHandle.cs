using System.IO;
using raksha;
using UnityEngine;

/// <summary>
/// One config database: the baked copy shipped in Resources ("config/" + Name, in JSON) and the
/// live copy the game reads, each registered to its own root so that ids resolve within it.
/// </summary>
public class ConfigHandle<T> : CMSHandle<T> where T : RakshaDatabase, new()
{
	public readonly RakshaRoot Root;
	public readonly RakshaRoot BakedRoot;

	public T Data { get; private set; }
	public T Baked { get; private set; }

	public ConfigHandle(RakshaRoot root, RakshaRoot bakedRoot)
	{
		Root = root;
		BakedRoot = bakedRoot;
	}

	public string Name
	{
		get { return typeof(T).Name; }
	}

	/// <summary>
	/// A variant ships as the baked path plus "_" and the variant, e.g. "config/LangConfig_fr";
	/// without one the plain path is loaded.
	/// </summary>
	public virtual string PreferredVariant
	{
		get { return null; }
	}

	public virtual string GetBakedResourcePath()
	{
		return "config/" + Name;
	}

	public void LoadBaked()
	{
		Baked = Load(BakedRoot);
		Data = Load(Root);
	}

	/// <summary>
	/// Downloaded content becomes the live copy; the baked copy stays.
	/// </summary>
	public void Populate(T config)
	{
		config.RegisterToRoot(Root);
		Data = config;
	}

	private T Load(RakshaRoot root)
	{
		var path = GetBakedResourcePath();
		var asset = string.IsNullOrEmpty(PreferredVariant) ? null : Resources.Load<TextAsset>(path + "_" + PreferredVariant);
		asset = asset ?? Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			throw new FileNotFoundException("Config resource not found: " + path);
		}
		// Read through proto bytes so that every item is handed this root.
		var json = RakshaJson.Deserialize<T>(asset.text);
		var db = (T)ProtoItem.FromBytes(json.ToBytes(), typeof(T), root);
		db.RegisterToRoot(root);
		return db;
	}
}
