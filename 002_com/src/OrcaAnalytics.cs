/*
 * Builds a parameter dictionary for each kind of game analytics event and hands it to
 * Analytics.TrackEvent. Each public Track method creates a fresh dictionary and fills it through a
 * fixed sequence of private Add*Parameters helpers, then sends it. The helpers read global state
 * (Session, Config.Shared, WorldView.Current, FeatureFlags, DeviceSettings) rather than taking it
 * as arguments. They write with the indexer, so a later helper silently overwrites a key an
 * earlier one set, which makes the call order part of the behaviour. The RewardSource enum is cast
 * to int to index the RewardSources string array, so the two must stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using UnityEngine;
using com.torvinex.orca;

/// <summary>
/// Holds no per-call state; the only stored field is the shared performance tracker, so every Track
/// method can be called from anywhere without setup.
/// </summary>
public static class OrcaAnalytics
{
	/// <summary>
	/// Each value's integer position selects its string in RewardSources, so a new value needs a
	/// string at the same index or the lookup throws IndexOutOfRangeException.
	/// </summary>
	public enum RewardSource
	{
		GatchaBox,
		KartUpgrade,
		Race
	}

	/// <summary>
	/// Parallel to RewardSource; for example RewardSource.KartUpgrade casts to 1 and selects
	/// "kart-upgrade".
	/// </summary>
	private static readonly string[] RewardSources = new string[] 
	{
		"gatcha-box",
		"kart-upgrade",
		"race"
	};

	/// <summary>
	/// Tracks when a user's session starts and when it ends (e.g. app opens or suspends).
	/// </summary>
	/// <param name="eventName">Either "session.start" or "session.end"</param>
	public static void TrackSessionEvent(string eventName)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);

		// Only the two exact strings trigger extra work; any other name still sends common,
		// player, race and A/B parameters.
		if (eventName == "session.start")
		{
			// The session start time and GUID are generated here, before the event is sent.
			Analytics.GenerateSessionStartTime();
			Analytics.GenerateSessionGUID();
		}

		if (eventName == "session.end")
		{
			// Unlike the start case, this appends data to the dictionary itself rather than only
			// updating state held in Analytics.
			Analytics.AddSessionEndParameters(eventParams);
		}

		// The player and race helpers add nothing when no profile is loaded, so an early session
		// event may carry only common and A/B keys.
		AddPlayerParameters(eventParams);
		AddRaceParameters(eventParams);
		AddAbTestingParameters(eventParams);

		Analytics.TrackEvent(eventName, eventParams);
	}

	/// <summary>
	/// Both the pickup and the kart are optional. With no pickup, every cast in
	/// AddEconomyParameters fails and only the "race" reward source is written. A supplied kart
	/// replaces the current player's kart as the source of the race fields.
	/// </summary>
	private static void TrackRaceInternal(string eventName, WeaponTemplate weaponPickup = null, KartEntity kart = null)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);
		AddPlayerParameters(eventParams);
		AddRaceParameters(eventParams, kart);
		AddEconomyParameters(eventParams, weaponPickup, RewardSource.Race);
		AddNetworkParameters(eventParams);

		Analytics.TrackEvent(eventName, eventParams);
	}

	/// <summary>
	/// Does nothing unless the VerboseRaceAnalytics flag is on. The economy keys are written
	/// directly because the item here is a plain string, not a template, so AddEconomyParameters
	/// cannot be used. The quantity is always 1 and the source is always "race".
	/// </summary>
	public static void TrackRaceDeployOrHitEvent(string eventName, KartEntity kart, string item, string group)
	{
		if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.VerboseRaceAnalytics))
		{
			Dictionary<string, object> eventParams = new Dictionary<string, object>();

			AddCommonParameters(eventParams);
			AddPlayerParameters(eventParams);
			AddRaceParameters(eventParams, kart);
			// Written after AddRaceParameters; the race helper writes no economy keys, so these
			// values survive.
			eventParams[OrcaAnalyticParams.Economy.Item] = item;
			eventParams[OrcaAnalyticParams.Economy.Group] = group;
			eventParams[OrcaAnalyticParams.Economy.Quantity] = 1;
			eventParams[OrcaAnalyticParams.Economy.RewardSource] = RewardSources[((int)RewardSource.Race)];
			AddNetworkParameters(eventParams);

			Analytics.TrackEvent(eventName, eventParams);
		}
	}


	/// <summary>
	/// Track an event like when a player collects a weapon pickup.
	/// </summary>
	public static void TrackRaceEvent(string eventName, WeaponTemplate weaponPickup)
	{
		TrackRaceInternal(eventName, weaponPickup);
	}

	/// <summary>
	/// Track an event like when a player finishes a race.
	/// </summary>
	public static void TrackRaceEvent(string eventName, KartEntity kart)
	{
		// The kart is passed positionally after a null pickup, so the finishing kart's position,
		// time and map-node result are reported instead of the local player's.
		TrackRaceInternal(eventName, null, kart);
	}

	/// <summary>
	/// Track an event like when a session starts or ends.
	/// </summary>
	public static void TrackRaceEvent(string eventName)
	{
		TrackRaceInternal(eventName);
	}

	public static void TrackPartyEvent(string eventName)
	{
		// Race parameters are added without a kart, so mode and race ID come from multiplayer,
		// then the current WorldView, then "Unknown".
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);
		AddPlayerParameters(eventParams);
		AddRaceParameters(eventParams);

		if (eventName == OrcaAnalyticEvents.Party.Exit) 
		{
			// Remove mistakenly added race ID after leaving party.
			if (eventParams.ContainsKey(OrcaAnalyticParams.Race.RaceId))
				eventParams.Remove(OrcaAnalyticParams.Race.RaceId);
		}
		
		Analytics.TrackEvent(eventName, eventParams);
	}

	/// <summary>
	/// Track an event like when a player has completed a step of the tutorial
	/// </summary>
	public static void TrackTutorialEvent(OrcaTutorialEvents.Phase phase)
	{
		// Get can return null for a phase with no step, in which case nothing is sent. The event
		// name is always Tutorial.Progress; the phase is carried only in the parameters.
		OrcaTutorialEvents.TutorialStep step = OrcaTutorialEvents.Get(phase);
		if (step != null)
		{
			Dictionary<string, object> eventParams = new Dictionary<string, object>();

			AddCommonParameters(eventParams);
			AddRaceParameters(eventParams);
			AddTutorialParameters(eventParams, step);

			Analytics.TrackEvent(OrcaAnalyticEvents.Tutorial.Progress, eventParams);
		}
	}

	/// <summary>
	/// Track an event like when a player gets a reward for opening a loot box.
	/// But here a raksha item is given as the gift.
	/// </summary>
	private static void TrackRewardEventInternal(string eventName, raksha.RakshaItem reward, RewardSource source)
	{
		// Adds only common and economy keys, with no player or race data, unlike
		// TrackEconomyEvent.
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);
		AddEconomyParameters(eventParams, reward, source);

		Analytics.TrackEvent(eventName, eventParams);
	}

	/// <summary>
	/// Track an event like when a player gets a reward for opening a loot box.
	/// But here a gachsprizetemplate item is given as the gift.
	/// </summary>
	public static void TrackRewardEvent(string eventName, GachaPrizeTemplate reward)
	{
		// The source is fixed to GatchaBox whatever triggered the prize.
		TrackRewardEventInternal(eventName, reward, RewardSource.GatchaBox);
	}

	/// <summary>
	/// Track an event like when a player has won some raksha items.
	/// </summary>
	public static void TrackRewardEvent(string eventName, List<RewardTO> rewards, RewardSource source)
	{
		// Sends one event per granted item, not one per reward. For example, a RewardTO with two
		// resources and one valid character ID sends three events with the same name.
		foreach (RewardTO reward in rewards)
		{
			// Resources are tracked even when Config.Shared is null, because they need no lookup.
			foreach (Resource r in reward.resources)
				TrackRewardEventInternal(eventName, r, source);

            if (Config.Shared != null)
            {
				// IDs that resolve to no template are skipped without any event or error.
				foreach (string charId in reward.characterIds)
				{
					CharacterTemplate t = Config.Shared.GetCharacterDatabaseById(charId);
					if (t != null)
						TrackRewardEventInternal(eventName, t, source);
				}

				foreach (uint tintId in reward.kartTintIds)
				{
					KartTintTemplate t = Config.Shared.GetKartTintById(tintId);
					if (t != null)
						TrackRewardEventInternal(eventName, t, source);
				}

				foreach (uint skinId in reward.kartSkinIds)
				{
					KartSkinTemplate t = Config.Shared.GetKartSkinById(skinId);
					if (t != null)
						TrackRewardEventInternal(eventName, t, source);
				}
			}
		}
	}

	/// <summary>
	/// Track any economy event where a player obtains a raksha item in any way.
	/// </summary>
	public static void TrackEconomyEvent(string eventName, raksha.RakshaItem item, RewardSource source)
	{
		// Player balances are added after the economy keys. For a kart upgrade they therefore show
		// the balance at the moment of tracking, next to the soft currency cost.
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);
		AddEconomyParameters(eventParams, item, source);
		AddPlayerParameters(eventParams);

		Analytics.TrackEvent(eventName, eventParams);
	}

	/// <summary>
	/// Track a user interaction with an advert/video.
	/// </summary>
	public static void TrackVideoEvent(string eventName, string format, string reward)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);

		// Format and reward are passed through as given; a null is stored as a null value.
		eventParams[OrcaAnalyticParams.Video.Format] = format;
		eventParams[OrcaAnalyticParams.Video.Reward] = reward;

		Analytics.TrackEvent(eventName, eventParams);
	}


	/// <summary>
	/// Profile is dereferenced without a check, so it must be non-null.
	/// </summary>
	public static void TrackUserPropertiesEvent(UserProfile profile)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);

		eventParams[OrcaAnalyticParams.UserProperties.Name] = profile.Name;
		eventParams[OrcaAnalyticParams.UserProperties.Sound] = DeviceSettings.SoundEffectsEnabled;
		eventParams[OrcaAnalyticParams.UserProperties.Music] = DeviceSettings.MusicEnabled;
		// Reported as inverted unless the UninvertSteering flag is enabled; the flag's meaning is
		// reversed here.
		eventParams[OrcaAnalyticParams.UserProperties.Invert] = !FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.UninvertSteering);
		eventParams[OrcaAnalyticParams.UserProperties.Region] = DeviceSettings.PrefRegion;

		Analytics.TrackEvent(OrcaAnalyticEvents.UserProperties.Props, eventParams);
	}

	/// <summary>
	/// Track any iap related events like a store view or when a player purchases an iap.
	/// </summary>
	public static void TrackIapEvent(string eventName)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);
		// Each IAP key is written with an empty string, so the event always carries the full key
		// set.
		AddIapParameters(eventParams);

		Analytics.TrackEvent(eventName, eventParams);
	}

	public static void TrackAppEvent(string funnelPage)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);

		// The funnel page is the only varying value; the event name is always App.View.
		eventParams[OrcaAnalyticParams.App.FunnelPage] = funnelPage;

		Analytics.TrackEvent(OrcaAnalyticEvents.App.View, eventParams);
	}

	public static void TrackErrorEvent(int errorCode)
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();

		AddCommonParameters(eventParams);

		// Stored as text, so 42 is sent as "42" rather than as a number.
		eventParams[OrcaAnalyticParams.App.Errorcode] = errorCode.ToString();

		Analytics.TrackEvent(OrcaAnalyticEvents.App.Error, eventParams);
	}

	/// <summary>
	/// Public, so other code can start its own dictionaries with these keys. It must run first in
	/// each Track method so specific helpers can overwrite anything it sets.
	/// </summary>
	public static void AddCommonParameters(Dictionary<string, object> parameters)
	{
		EnvConfig config = AppConfig.Selected();

		parameters["application:app_id"] = config.AppID;
		parameters["application:app_version"] = "0.4.0.911";
		// The config version key is omitted, rather than set to null, when no shared config is
		// loaded.
		if (Config.Shared != null)
			parameters["application:config_version"] = Config.Shared.GetVersion();
		parameters["application:unity_version"] = Application.unityVersion;
		parameters["application:package_name"] = Application.bundleIdentifier;
		parameters["application:title"] = "Super Karts";

		// Exists is tested first, so the && short-circuit keeps Session.Instance from being read
		// when there is no session.
		if (Session.Exists && Session.HasProfile)
		{
			parameters["client:player_id"] = Session.Instance.Profile.Clide;
			parameters["client:player_name"] = Session.Instance.Profile.Name;
		}

		parameters["attribution:id"] = AppsFlyer.getAppsFlyerId();
		parameters["attribution:provider"] = "AppsFlyer";
	}

	/// <summary>
	/// Does nothing when Config.Shared is null, and leaves "root:testing" unset when the version
	/// has no usable text after '+'. For example, "1.0+a=x;;b;c=y=z;d=w" yields the parts "a=x",
	/// "", "b", "c=y=z" and "d=w". The empty part is dropped, then "b" (one piece) and "c=y=z"
	/// (three pieces) fail the length check. The result is two dictionaries: name a with variant x,
	/// and name d with variant w.
	/// </summary>
	public static void AddAbTestingParameters(Dictionary<string, object> parameters)
	{
		if (Config.Shared == null)
			return;
		
		// e.g "0.2.30.1332+banner-arena1=arena1-variant;kart-v3-unlock-tier=18;onboarding-v5b=5b"
		// We just want everything after the +
		string configVersion = Config.Shared.GetVersion();
		int plusIndex = configVersion.IndexOf('+');
		// The second test rejects a trailing '+', as in "1.0+", where Substring would return an
		// empty string.
		if (plusIndex != -1 && plusIndex + 1 < configVersion.Length)
		{
			string variants = configVersion.Substring(plusIndex + 1);

			// Split like this: banner-arena1-var1=arena1-variant;kart-v3-unlock-tier=18;onboarding-v5b=5b
			string[] variantsArray = variants.Split(new char[] { ';' });

			// Loops over this 2D array and makes a 2D dictionary.
			parameters["root:testing"] = variantsArray
				.Where((variantPart) =>
				{
					return variantPart.Length > 0;
				})
				// Split like this [banner-arena1-var1,arena1-variant] and [kart-v3-unlock-tier,18] and [onboarding-v5b,5b]
				.Select((variantPart) =>
				{
					return variantPart.Split(new char[] { '=' });
				})
				// Filters out any splits that couldn't be achieved.
				.Where((string[] variantSplitArray) =>
				{
					// Only parts that split into exactly one name and one variant are kept; parts
					// with a missing or extra '=' are dropped without an error.
					return variantSplitArray.Length == 2;
				})
				// Makes this [[banner-arena1-var1,arena1-variant][kart-v3-unlock-tier,18][onboarding-v5b,5b]]
				.Select((string[] variantSplitArray) =>
				{
					return new Dictionary<string, object>
				{
					{"name", variantSplitArray[0]},
					{"variant", variantSplitArray[1]}
				};
				})
				.ToArray();
		}
	}	

	// Only include player level params.
	private static void AddPlayerParameters(Dictionary<string, object> parameters)
	{
		// Reads Session.Instance without checking Session.Exists, so it depends on HasProfile
		// being false whenever there is no session.
		if (Session.HasProfile)
		{
			UserProfile profile = Session.Instance.Profile;
			PlayerResources resources = profile.Resources;
			ArenaTemplate arena = profile.Arena.GetCurrentArena();

			parameters[OrcaAnalyticParams.Player.GoldBalance] = resources.GetSoft();
			parameters[OrcaAnalyticParams.Player.DiamondBanalce] = resources.GetPremium();
			parameters[OrcaAnalyticParams.Player.Honor] = resources.GetHonor();
			// The value written under this key comes from the garage level, not from a resource
			// balance.
			parameters[OrcaAnalyticParams.Player.SpannerBalance] = profile.GarageLevel.GetGarageLevel();
			parameters[OrcaAnalyticParams.Player.Arena] = arena.id;
		}
	}

	// Only include race level params.
	private static void AddRaceParameters(Dictionary<string, object> parameters, KartEntity kart = null)
	{
		// Mode and race ID come from the first available source in this order: the multiplayer
		// session, the supplied kart's world setup, the current WorldView's setup, then the
		// literal "Unknown".
		if (Session.HasProfile)
		{
			UserProfile profile = Session.Instance.Profile;
			Multiplayer multiplayer = Session.Instance.Multiplayer;

			if (multiplayer != null)
			{
				parameters[OrcaAnalyticParams.Race.Mode] = multiplayer.MultiplayerType;
				parameters[OrcaAnalyticParams.Race.IsMasterClient] = multiplayer.IsMasterClient;
				parameters[OrcaAnalyticParams.Race.RaceId] = multiplayer.GetRaceID();
			}
			else
			{
				// This section is to try to make up for bots so we do actually have the information needed.
				// Otherwise we just make an unknown without crashing.
				if (kart != null && kart.World != null && kart.World.Setup != null)
				{
					parameters[OrcaAnalyticParams.Race.Mode] = kart.World.Setup.Type;
					parameters[OrcaAnalyticParams.Race.RaceId] = kart.World.Setup.RaceId;
				}
				else if (WorldView.Current != null && WorldView.Current.World != null && WorldView.Current.World.Setup != null)
				{
					parameters[OrcaAnalyticParams.Race.Mode] = WorldView.Current.World.Setup.Type;
					parameters[OrcaAnalyticParams.Race.RaceId] = WorldView.Current.World.Setup.RaceId;
				}
				else
				{
					parameters[OrcaAnalyticParams.Race.Mode] = "Unknown";
					parameters[OrcaAnalyticParams.Race.RaceId] = "Unknown";
				}

				// Offline they are always master client.
				parameters[OrcaAnalyticParams.Race.IsMasterClient] = true;
			}

			// This is something that exists for map node modes.
			if (kart != null && kart.World != null && kart.World.Setup != null)
			{
				if (kart.World.Setup.Type == WorldSetup.SetupType.MapNode)
				{
					// Overwrites whatever mode was chosen above, including the multiplayer type.
					parameters[OrcaAnalyticParams.Race.Mode] = "MapNode";
				}

				if (kart.World.Setup.MapTemplate != null)
				{
					parameters[OrcaAnalyticParams.Race.MapNode] = kart.World.Setup.MapTemplate.id;

					// Positions count from 1 at the front, so a lower number is better. With a
					// winPosition of 3, finishing 2nd or 3rd counts as won and 4th does not.
					if (kart.GetcurrentPosition() <= kart.World.Setup.MapTemplate.winPosition)
					{
						parameters[OrcaAnalyticParams.Race.MapNodeWon] = true;
					}
					else
					{
						parameters[OrcaAnalyticParams.Race.MapNodeWon] = false;
					}
				}
			}

			// This section is all based on states that only exist 'in' a race existing with a WorldView.
			WorldView worldView = WorldView.Current;
			// WorldView.Current exists only during a race. Outside one, no track, position or kart
			// keys are added.
			if (worldView != null)
			{
				// So basically anything that relates to the world should appear here, the multiplayer thing is sort of meh.
				if (worldView.World != null && worldView.World.Setup != null && worldView.World.Setup.Track != null)
				{
					parameters[OrcaAnalyticParams.Race.TrackType] = worldView.World.Setup.Track.id;
				}

				// For events that want to supply kart lets us do that instead of this.
				if (kart == null)
					kart = worldView.GetPlayerKart();
				
				if (kart != null)
				{
					parameters[OrcaAnalyticParams.Race.Position] = kart.GetcurrentPosition();
					parameters[OrcaAnalyticParams.Race.KartType] = kart.KartId;
					parameters[OrcaAnalyticParams.Race.KartLevel] = kart.Level;
					parameters[OrcaAnalyticParams.Race.RaceTime] = kart.GetTotalTime();
					parameters[OrcaAnalyticParams.Race.KartSpeed] = kart.GetMaxSpeed();
					parameters[OrcaAnalyticParams.Race.RaceNode] = kart.GetCurrentTrackNode();
					parameters[OrcaAnalyticParams.Race.TrackNodeTime] = kart.GetTrackNodeTime();

					CompetitorSetup setup = kart.Owner;
					// The owner and its character are each checked, so a kart without them still
					// reports its own stats.
					if (setup != null)
					{
						if (setup.Character != null)
						{
							parameters[OrcaAnalyticParams.Race.CharacterName] = setup.Character.id;
						}

						parameters[OrcaAnalyticParams.Race.PlayerId] = setup.Clide;
					}
				}
			}

			// Added whenever a profile exists, even outside a race.
			parameters[OrcaAnalyticParams.Race.PlayerElo] = profile.Power;
			parameters[OrcaAnalyticParams.Race.Honor] = profile.Resources.GetHonor();
			if (PerfAnalytics != null)
			{
				parameters["attributes:average_fps"] = PerfAnalytics.GetCurrentAvgFps();
			}
		}
	}

	/// <summary>
	/// Created once when the class initializes and shared by all callers through PerfAnalytics;
	/// AddRaceParameters reads its running average FPS.
	/// </summary>
	private static OrcaPerformanceAnalytics _PerfAnalytics = new OrcaPerformanceAnalytics();

	public static OrcaPerformanceAnalytics PerfAnalytics
	{
		get
		{
			return _PerfAnalytics;
		}
	}

	// Simply fill in all the relevant economy keys.
	private static void AddEconomyParameters(Dictionary<string, object> parameters, raksha.RakshaItem item, RewardSource source)
	{
		// Each helper writes the Item, Group and Quantity keys only if the item casts to its own
		// type. A null item matches none, so only the reward source is written.
		AddRewardWeapon(parameters, item);
		AddRewardGatchaBox(parameters, item);
		AddRewardKartUpgrade(parameters, item);
		AddRewardResource(parameters, item);
		AddRewardCharacter(parameters, item);
		AddRewardKartTint(parameters, item);
		AddRewardKartSkin(parameters, item);

		// Written last, so it is present even when no helper matched the item.
		parameters[OrcaAnalyticParams.Economy.RewardSource] = RewardSources[(int)source];
	}

	private static void AddNetworkParameters(Dictionary<string, object> parameters)
	{
		// Each link in the chain is checked, so offline play or a missing protocol adds no network
		// keys rather than throwing.
		if (Session.Exists && Session.Instance.Multiplayer != null && Session.Instance.Multiplayer.Protocol != null)
		{
			NetworkStats protocolStats = Session.Instance.Multiplayer.Protocol.GetStats();
			if (protocolStats != null)
			{
				// Per-second packet and byte rates, plus round-trip time and its variance, copied
				// directly from the protocol's stats object.
				parameters[OrcaAnalyticParams.Performance.PacketsOutPs] = protocolStats.packets_out_ps;
				parameters[OrcaAnalyticParams.Performance.PacketsInPs] = protocolStats.packets_in_ps;

				parameters[OrcaAnalyticParams.Performance.BytesOutPs] = protocolStats.bytes_out_ps;
				parameters[OrcaAnalyticParams.Performance.BytesInPs] = protocolStats.bytes_in_ps;

				parameters[OrcaAnalyticParams.Performance.Rtt] = protocolStats.rtt;
				parameters[OrcaAnalyticParams.Performance.RttVariance] = protocolStats.rtt_variance;
			}
		}
	}

	private static void AddRewardWeapon(Dictionary<string, object> parameters, raksha.RakshaItem item)
	{
		WeaponTemplate w = item as WeaponTemplate;
		if (w != null)
		{
			parameters[OrcaAnalyticParams.Economy.Item] = w.id;
			parameters[OrcaAnalyticParams.Economy.Group] = "weapons";
			parameters[OrcaAnalyticParams.Economy.Quantity] = 1;
		}
	}

	private static void AddRewardGatchaBox(Dictionary<string, object> parameters, raksha.RakshaItem item)
	{
		GachaPrizeTemplate g = item as GachaPrizeTemplate;
		if (g != null)
		{
			parameters[OrcaAnalyticParams.Economy.Item] = g.id;
			parameters[OrcaAnalyticParams.Economy.Group] = "rewards";
			parameters[OrcaAnalyticParams.Economy.Quantity] = 1;
		}
	}

	private static void AddRewardKartUpgrade(Dictionary<string, object> parameters, raksha.RakshaItem item)
	{
		KartUpgradePathTemplate k = item as KartUpgradePathTemplate;
		if (k != null)
		{
			parameters[OrcaAnalyticParams.Economy.Item] = k.id;
			parameters[OrcaAnalyticParams.Economy.Group] = "kart-upgrade";
			parameters[OrcaAnalyticParams.Economy.Quantity] = 1;
			// Only kart upgrades record a currency. The amount is the template's soft-currency
			// upgrade cost, not a charged total passed in.
			parameters[OrcaAnalyticParams.Economy.CurrencyType] = "soft";
			parameters[OrcaAnalyticParams.Economy.CurrencySpent] = k.softCurrencyToUpgrade;
		}
	}

	private static void AddRewardResource(Dictionary<string, object> parameters, raksha.RakshaItem item)
	{
		Resource r = item as Resource;
		if (r != null)
		{
			// Resources are identified by their type rather than an id, and the quantity is always
			// 1 whatever amount was granted.
			parameters[OrcaAnalyticParams.Economy.Item] = r.type;
			parameters[OrcaAnalyticParams.Economy.Group] = "resource";
			parameters[OrcaAnalyticParams.Economy.Quantity] = 1;
		}
	}

	private static void AddRewardCharacter(Dictionary<string, object> parameters, raksha.RakshaItem item)
	{
		CharacterTemplate c = item as CharacterTemplate;
		if (c != null)
		{
			parameters[OrcaAnalyticParams.Economy.Item] = c.id;
			parameters[OrcaAnalyticParams.Economy.Group] = "character";
			parameters[OrcaAnalyticParams.Economy.Quantity] = 1;
		}
	}

	private static void AddRewardKartTint(Dictionary<string, object> parameters, raksha.RakshaItem item)
	{
		KartTintTemplate t = item as KartTintTemplate;
		if (t != null)
		{
			parameters[OrcaAnalyticParams.Economy.Item] = t.id;
			parameters[OrcaAnalyticParams.Economy.Group] = "kart-tint";
			parameters[OrcaAnalyticParams.Economy.Quantity] = 1;
		}
	}

	private static void AddRewardKartSkin(Dictionary<string, object> parameters, raksha.RakshaItem item)
	{
		KartSkinTemplate s = item as KartSkinTemplate;
		if (s != null)
		{
			parameters[OrcaAnalyticParams.Economy.Item] = s.id;
			parameters[OrcaAnalyticParams.Economy.Group] = "kart-skin";
			parameters[OrcaAnalyticParams.Economy.Quantity] = 1;
		}
	}

	private static void AddIapParameters(Dictionary<string, object> parameters)
	{
		parameters[OrcaAnalyticParams.IAP.LocalCurrency] = string.Empty;
		parameters[OrcaAnalyticParams.IAP.LocalPaid] = string.Empty;
		parameters[OrcaAnalyticParams.IAP.UsdPrice] = string.Empty;
		parameters[OrcaAnalyticParams.IAP.OrderId] = string.Empty;
		parameters[OrcaAnalyticParams.IAP.ChestId] = string.Empty;
		parameters[OrcaAnalyticParams.IAP.Sku] = string.Empty;
		parameters[OrcaAnalyticParams.IAP.LifeTimeSpend] = string.Empty;
		parameters[OrcaAnalyticParams.IAP.FourteenDaySpend] = string.Empty;
	}

	private static void AddTutorialParameters(Dictionary<string, object> parameters, OrcaTutorialEvents.TutorialStep step)
	{
		// Step must be non-null; TrackTutorialEvent checks this before calling.
		parameters[OrcaAnalyticParams.Tutorial.Flow] = step.Flow;
		parameters[OrcaAnalyticParams.Tutorial.PhaseID] = step.PhaseId;
		parameters[OrcaAnalyticParams.Tutorial.PhaseName] = step.PhaseName;
	}
}
