/// <summary>
/// Supplies the key names for analytics event fields and the preset key lists sent with each kind
/// of event. Most keys are built by putting the private Attribute string in front of a field name,
/// giving paths like "attributes:race_mode". Common instead lists section-qualified keys such as
/// "root:event_id" and wraps them in ObjectSchemaMapper.EventSchema.ObjectSchema values. Each
/// nested class defines its single keys first and then arrays that pick subsets of them, so callers
/// choose an array by event type rather than naming keys one by one.
/// </summary>
public static class OrcaAnalyticParams
{
	/// <summary>
	/// The trailing colon separates the section from the field, and "attributes" matches every
	/// value in OrcaAnalyticSections. As a static field of the outer class, it is set when that
	/// class initializes, before any nested class's initializer reads it.
	/// </summary>
	private static readonly string Attribute = "attributes:";

	public static class Common
	{
		/// <summary>
		/// Each entry is written as "section:field", and its section part equals the name given to
		/// the ObjectSchema that wraps the array below, for example "session:start_time" under
		/// "session".
		/// </summary>
		private static readonly string[] CommonRoot = new string[] { "root:event_time", "root:event_id", "root:event_sequence", "root:event_version", "root:event_type" };
		private static readonly string[] CommonApp = new string[] { "application:app_id", "application:app_version", "application:config_version" };
		private static readonly string[] CommonClient = new string[] { "client:player_id" };
		private static readonly string[] CommonSession = new string[] { "session:session_id", "session:start_time" };

		/// <summary>
		/// This is declared after the four arrays it uses. Static fields initialize in textual
		/// order, so moving it above them would hand each ObjectSchema a null array.
		/// </summary>
		public static readonly ObjectSchemaMapper.EventSchema.ObjectSchema[] Schema = new ObjectSchemaMapper.EventSchema.ObjectSchema[]
		{
			new ObjectSchemaMapper.EventSchema.ObjectSchema("root", CommonRoot),
			new ObjectSchemaMapper.EventSchema.ObjectSchema("application", CommonApp),
			new ObjectSchemaMapper.EventSchema.ObjectSchema("client", CommonClient),
			new ObjectSchemaMapper.EventSchema.ObjectSchema("session", CommonSession)
		};
	}

	public static class Player
	{
		public static readonly string Name = Attribute + "player_name";
		public static readonly string GoldBalance = Attribute + "ig_gold_balance";
		public static readonly string DiamondBanalce = Attribute + "ig_diamond_balance";
		public static readonly string Honor = Attribute + "player_honor";
		public static readonly string SpannerBalance = Attribute + "ig_spanner_balance";
		public static readonly string Arena = Attribute + "player_arena";
		/// <summary>
		/// All holds six keys, and the subsets drop keys step by step. StatsOnly is All without
		/// Name, BalanceOnly further drops Arena, and BalanceExceptHonor further drops Honor,
		/// leaving three.
		/// </summary>
		public static readonly string[] All = new string[] { Name, GoldBalance, DiamondBanalce, Honor, SpannerBalance, Arena };
		public static readonly string[] ArenaOnly = new string[] { Arena };
		public static readonly string[] StatsOnly = new string[] { GoldBalance, DiamondBanalce, Honor, SpannerBalance, Arena };
		public static readonly string[] BalanceOnly = new string[] { GoldBalance, DiamondBanalce, Honor, SpannerBalance };
		public static readonly string[] BalanceExceptHonor = new string[] { GoldBalance, DiamondBanalce, SpannerBalance };
	}

	public static class App
	{
		public static readonly string FunnelPage = Attribute + "app_funnel_page";
		public static readonly string Errorcode = Attribute + "app_error_code";
		public static readonly string[] All = new string[] { FunnelPage, Errorcode };
	}

	public static class Race
	{
		public static readonly string Mode = Attribute + "race_mode";
		public static readonly string Position = Attribute + "player_position";
		public static readonly string PlayerElo = Attribute + "player_elo";
		/// <summary>
		/// This is the same string as Player.Honor, "attributes:player_honor", so both classes
		/// address one field.
		/// </summary>
		public static readonly string Honor = Attribute + "player_honor";
		public static readonly string RaceTime = Attribute + "race_time";
		public static readonly string RaceId = Attribute + "race_id";
		public static readonly string KartType = Attribute + "kart_type";
		public static readonly string KartLevel = Attribute + "kart_level";
		public static readonly string TrackType = Attribute + "track_type";
		public static readonly string CharacterName = Attribute + "character_name";
		public static readonly string IsMasterClient = Attribute + "master_client";
		public static readonly string RaceNode = Attribute + "race_node";
		public static readonly string KartSpeed = Attribute + "kart_speed";
		public static readonly string PlayerId = Attribute + "opposition_player_id";
		public static readonly string MapNode = Attribute + "map_node";
		public static readonly string MapNodeWon = Attribute + "map_node_completed";
		/// <summary>
		/// TrackNodeTime is in no array except TrackNodeOnly, which pairs it with RaceId and
		/// RaceNode.
		/// </summary>
		public static readonly string TrackNodeTime = Attribute + "race_node_time";
		/// <summary>
		/// All holds sixteen keys, and several arrays below are All minus a few keys.
		/// AllButTrackType removes TrackType, RaceEndOnly removes RaceNode and PlayerId, and
		/// RaceResultOnly removes CharacterName and RaceNode. Each keeps All's order, with
		/// KartLevel before KartType.
		/// </summary>
		public static readonly string[] All = new string[] { Mode, Position, PlayerElo, Honor, RaceTime, RaceId, KartLevel, KartType, TrackType, CharacterName, IsMasterClient, RaceNode, KartSpeed, PlayerId, MapNode, MapNodeWon };
		public static readonly string[] AllButTrackType = new string[] { Mode, Position, PlayerElo, Honor, RaceTime, RaceId, KartLevel, KartType, CharacterName, IsMasterClient, RaceNode, KartSpeed, PlayerId, MapNode, MapNodeWon };
		public static readonly string[] RaceEndOnly = new string[] { Mode, Position, PlayerElo, Honor, RaceTime, RaceId, KartLevel, KartType, TrackType, CharacterName, IsMasterClient, KartSpeed, MapNode, MapNodeWon };
		public static readonly string[] AwardOnly = new string[] { RaceId };
		public static readonly string[] EloAndHonorOnly = new string[] { PlayerElo, Honor };
		public static readonly string[] RaceInfoOnly = new string[] { Mode, RaceId, MapNode };
		public static readonly string[] RaceResultOnly = new string[] { Mode, Position, PlayerElo, Honor, RaceTime, RaceId, KartLevel, KartType, TrackType, IsMasterClient, KartSpeed, PlayerId, MapNode, MapNodeWon };
		public static readonly string[] TrackNodeOnly = new string[] { RaceId, RaceNode, TrackNodeTime };
	}

	public static class Economy
	{
		public static readonly string Item = Attribute + "ig_item";
		public static readonly string Group = Attribute + "ig_item_group";
		public static readonly string Quantity = Attribute + "ig_item_quantity";
		public static readonly string CurrencyType = Attribute + "ig_currency_type_spend";
		public static readonly string CurrencySpent = Attribute + "ig_currency_quantity_spend";
		public static readonly string TransactionID = Attribute + "transaction_id";
		public static readonly string RewardSource = Attribute + "reward_source";
		/// <summary>
		/// All holds seven keys. RewardOnly keeps Item, Group, Quantity and RewardSource, and
		/// AllButTransactionIDAndSource drops TransactionID and RewardSource, leaving five.
		/// RaceCollectOnly keeps only the first three.
		/// </summary>
		public static readonly string[] All = new string[] { Item, Group, Quantity, CurrencyType, CurrencySpent, TransactionID, RewardSource };
		public static readonly string[] RewardOnly = new string[] { Item, Group, Quantity, RewardSource };
		public static readonly string[] AllButTransactionID = new string[] { Item, Group, Quantity, CurrencyType, CurrencySpent, RewardSource };
		public static readonly string[] AllButTransactionIDAndSource = new string[] { Item, Group, Quantity, CurrencyType, CurrencySpent };
		public static readonly string[] RaceCollectOnly = new string[] { Item, Group, Quantity };
	}

	public static class IAP
	{
		public static readonly string LocalCurrency = Attribute + "iap_local_currency";
		public static readonly string LocalPaid = Attribute + "iap_local_paid";
		public static readonly string UsdPrice = Attribute + "iap_usd_price";
		public static readonly string OrderId = Attribute + "iap_order_id";
		/// <summary>
		/// ChestId appears in no array, so a caller passing IAP.All does not include it.
		/// </summary>
		public static readonly string ChestId = Attribute + "iap_chest_id";
		public static readonly string Sku = Attribute + "iap_sku";
		public static readonly string LifeTimeSpend = Attribute + "iap_lifetime_spend";
		public static readonly string FourteenDaySpend = Attribute + "iap_14d_spend";
		public static readonly string[] All = new string[] { LocalCurrency, LocalPaid, UsdPrice, OrderId, Sku, LifeTimeSpend, FourteenDaySpend };
	}

	public static class Tutorial
	{
		public static readonly string Flow = Attribute + "tutorial_flow";
		public static readonly string PhaseID = Attribute + "tutorial_phase_id";
		public static readonly string PhaseName = Attribute + "tutorial_phase_name";
		public static readonly string[] All = new string[] { Flow, PhaseID, PhaseName };
	}

	public static class Performance
	{
		public static readonly string BytesInPs = Attribute + "bytes_in_ps";
		public static readonly string BytesOutPs = Attribute + "bytes_out_ps";
		public static readonly string PacketsInPs = Attribute + "packets_in_ps";
		public static readonly string PacketsOutPs = Attribute + "packets_out_ps";
		public static readonly string Rtt = Attribute + "rtt";
		public static readonly string RttVariance = Attribute + "rtt_variance";
		public static readonly string[] All = new string[] { BytesInPs, BytesOutPs, PacketsInPs, PacketsOutPs, Rtt, RttVariance };
	}

	public static class Video
	{
		public static readonly string Format = Attribute + "ad_format";
		public static readonly string Reward = Attribute + "ad_reward";
		public static readonly string[] All = new string[] { Format, Reward };
	}

	public static class UserProperties
	{
		/// <summary>
		/// These keys have no Attribute prefix, unlike every other class here, so Name is plain
		/// "player_name" while Player.Name is "attributes:player_name".
		/// </summary>
		public static readonly string Name = "player_name";
		public static readonly string Region = "player_region";
		public static readonly string Invert = "invert_steering";
		public static readonly string Music = "music";
		public static readonly string Sound = "sound_effects";
		public static readonly string[] All = new string[] { Name, Region, Invert, Music, Sound };
	}
}
