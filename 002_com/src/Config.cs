using com.torvinex.assets;
using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using raksha;

/// <summary>
/// The game's config: GameConfig and LangConfig, loaded from their baked copies on first use.
/// </summary>
public static class Config
{
	public static readonly RakshaRoot Root = new RakshaRoot();
	public static readonly RakshaRoot BakedRoot = new RakshaRoot();

	private static ConfigHandle<GameConfig> gameHandle;
	private static ConfigHandle<LangConfig> langHandle;
	private static ConfigHandle<AssetsConfig> assetsHandle;

	public static ConfigHandle<GameConfig> GameHandle
	{
		get
		{
			if (gameHandle == null)
			{
				LoadAssets();
				// Config items name their translations too, which resolve in the same roots.
				var lang = LangHandle;
				var handle = new ConfigHandle<GameConfig>(Root, BakedRoot);
				handle.LoadBaked();
				gameHandle = handle;
			}
			return gameHandle;
		}
	}

	/// <summary>
	/// The assets that config items name (views, prefabs) resolve in the same roots.
	/// </summary>
	private static void LoadAssets()
	{
		if (assetsHandle == null)
		{
			var handle = new ConfigHandle<AssetsConfig>(Root, BakedRoot);
			handle.LoadBaked();
			assetsHandle = handle;
		}
	}

	public static ConfigHandle<LangConfig> LangHandle
	{
		get
		{
			if (langHandle == null)
			{
				var handle = new LangConfigHandle(Root, BakedRoot);
				handle.LoadBaked();
				langHandle = handle;
			}
			return langHandle;
		}
	}

	/// <summary>
	/// Content downloaded for a config type (its proto bytes) becomes that config's live copy.
	/// </summary>
	public static void Populate(string type, byte[] payload)
	{
		if (type == GameHandle.Name)
		{
			Populate(GameHandle, payload);
		}
		else if (type == LangHandle.Name)
		{
			Populate(LangHandle, payload);
		}
	}

	private static void Populate<T>(CMSHandle<T> handle, byte[] payload) where T : RakshaDatabase, new()
	{
		handle.Populate(ProtoInput.FromBytes<T>(payload, Root));
	}

	public static GameConfig Shared
	{
		get { return GameHandle.Data; }
	}

	public static GameConfig SharedBaked
	{
		get { return GameHandle.Baked; }
	}

	public static LangConfig LangConfig
	{
		get { return LangHandle.Data; }
	}
}
