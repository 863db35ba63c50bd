/*
 * Holds the game's configuration as one record of template tables. Each public array is one table:
 * ReadKey fills it from a tagged input stream, and Write emits it under the same numeric tag, with
 * the version string and the Settings object carried under tags 1000 and 1001. Every table has a
 * lazily built ArrayByIdCache that maps an item's id to the item. GetXById scans the array only
 * when no cache exists or IsValidFor rejects it for the current array, and otherwise answers from
 * the cache. GetXList resolves an array of ids through the matching GetXById and keeps their
 * positions. Eleven tables are keyed by uint and the rest by string.
 */
using raksha;

namespace com.torvinex.orca.config {
	/// <summary>
	/// Derives from RakshaDatabase and overrides its version accessors, its per-tag ReadKey and its
	/// Write, on top of the typed lookups defined here.
	/// </summary>
	public class GameConfig : RakshaDatabase  {
		/// <summary>
		/// DefaultValue(null) declares null as the default for System.ComponentModel-aware tools,
		/// matching the initialiser. Write leaves Settings out of the output while it stays null.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		public Settings Settings = default(Settings);

		/// <summary>
		/// Every table starts as an empty array rather than null. A lookup on a config that ReadKey
		/// never filled therefore builds an index over zero items instead of failing on Length, and
		/// Write still passes the empty array to the output under its tag.
		/// </summary>
		public KartTemplate[] KartDatabase = new KartTemplate[0];
		public TrackTemplate[] TrackDatabase = new TrackTemplate[0];
		public HandlingTemplate[] HandlingDatabase = new HandlingTemplate[0];
		public WeaponTemplate[] WeaponDatabase = new WeaponTemplate[0];
		public WeaponBoxTemplate[] WeaponBoxDatabase = new WeaponBoxTemplate[0];
		public BuffTemplate[] BuffDatabase = new BuffTemplate[0];
		public CharacterTemplate[] CharacterDatabase = new CharacterTemplate[0];
		public SpeedBoostTemplate[] SpeedBoostDatabase = new SpeedBoostTemplate[0];
		public TrackEntityListTemplate[] TrackEntityListDatabase = new TrackEntityListTemplate[0];
		public ResourceTemplate[] ResourceTypeDatabase = new ResourceTemplate[0];
		public KartVFXTemplate[] KartVFXDatabase = new KartVFXTemplate[0];
		public KartViewTemplate[] KartViewDatabase = new KartViewTemplate[0];
		public TrackVFXTemplate[] TrackVFXDatabase = new TrackVFXTemplate[0];
		public KartViewEventTemplate[] KartViewEventDatabase = new KartViewEventTemplate[0];
		public WeightedWeaponTemplate[] WeightedWeaponDatabase = new WeightedWeaponTemplate[0];
		public PlayerLevel[] PlayerLevels = new PlayerLevel[0];
		public ArenaTemplate[] ArenaDatabase = new ArenaTemplate[0];
		public ArenaRaceRewardTemplate[] ArenaRewardDatabase = new ArenaRaceRewardTemplate[0];
		/// <summary>
		/// The field shares its name with its element type. C# binds the name to the field where a
		/// value is needed (KartUpgradePathGroup.Length, foreach source) and to the type in casts,
		/// typeof and local declarations.
		/// </summary>
		public KartUpgradePathGroup[] KartUpgradePathGroup = new KartUpgradePathGroup[0];
		public KartUpgradePathTemplate[] KartUpgradePath = new KartUpgradePathTemplate[0];
		public SurfaceEntityTemplate[] SurfaceEntity = new SurfaceEntityTemplate[0];
		public DriftBoostSetTemplate[] DriftBoostSet = new DriftBoostSetTemplate[0];
		public KartPassiveTemplate[] KartPassive = new KartPassiveTemplate[0];
		public PassiveBehaviourTemplate[] PassiveBehaviour = new PassiveBehaviourTemplate[0];
		public TrackPassiveTemplate[] TrackPassive = new TrackPassiveTemplate[0];
		public ObstacleTemplate[] Obstacle = new ObstacleTemplate[0];
		public AiGroupTemplate[] AiGroup = new AiGroupTemplate[0];
		public AiAbilityTemplate[] AiAbility = new AiAbilityTemplate[0];
		public SessionGoalTemplate[] SessionGoal = new SessionGoalTemplate[0];
		public FeatureFlagTemplate[] FeatureFlag = new FeatureFlagTemplate[0];
		public KartSkinTemplate[] KartSkin = new KartSkinTemplate[0];
		public KartTintTemplate[] KartTint = new KartTintTemplate[0];
		public GachaBoxTemplate[] GachaBox = new GachaBoxTemplate[0];
		public GachaPrizeTemplate[] GachaPrize = new GachaPrizeTemplate[0];
		public SmallJumpEntityTemplate[] SmallJumpEntity = new SmallJumpEntityTemplate[0];
		/// <summary>
		/// Lower-case field name, used as-is by ReadKey and Write under tag 37.
		/// </summary>
		public GraphicsScalingModules[] graphicsScaling = new GraphicsScalingModules[0];
		public GarageLevelRewardTemplate[] GarageLevelReward = new GarageLevelRewardTemplate[0];
		public ShopItem[] ShopItems = new ShopItem[0];
		public TutorialTryptic[] TutorialTryptics = new TutorialTryptic[0];
		public GachaBoxItemDisplay[] GachaBoxItemDisplays = new GachaBoxItemDisplay[0];
		public HonorRewardTemplate[] HonorReward = new HonorRewardTemplate[0];
		public LoadingTipTemplate[] LoadingTips = new LoadingTipTemplate[0];
		public AiOpponentTemplate[] AiOpponent = new AiOpponentTemplate[0];
		public GenericCharacterDialogTemplate[] GenericCharacterDialogs = new GenericCharacterDialogTemplate[0];
		public DailyChallengeTemplate[] DailyChallenges = new DailyChallengeTemplate[0];
		public DailyChallengeRequirement[] DailyChallengeRequirements = new DailyChallengeRequirement[0];
		public RaceRewardsTemplate[] RaceRewards = new RaceRewardsTemplate[0];
		public LanguageFlag[] LanguageFlags = new LanguageFlag[0];
		/// <summary>
		/// Like KartUpgradePathGroup, the field name equals its element type, and the same C# name
		/// binding applies in the lookup and in ReadKey.
		/// </summary>
		public DailyChallengeRetryCost[] DailyChallengeRetryCost = new DailyChallengeRetryCost[0];
		public LocalNotificationConfig[] LocalNotifications = new LocalNotificationConfig[0];
		public SpecialErrorDialogTemplate[] SpecialErrorDialogs = new SpecialErrorDialogTemplate[0];
		public StartLineBuffTemplate[] StartLineBuffs = new StartLineBuffTemplate[0];
		public DailyChallengeDifficultyTemplate[] DailyChallengeDifficulties = new DailyChallengeDifficultyTemplate[0];
		public GenericRewardTemplate[] GenericRewards = new GenericRewardTemplate[0];
		public RewardSetTemplate[] RewardSets = new RewardSetTemplate[0];
		public DailyChallengeTypeStrings[] DailyChallengeTypes = new DailyChallengeTypeStrings[0];
		public MapNodeTemplate[] MapNodes = new MapNodeTemplate[0];

		/// <summary>
		/// DefaultValue("") mirrors the string.Empty initialiser. Because Write skips a null or
		/// empty version, an unset version never appears in the output.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		public string version = string.Empty;

		/// <summary>
		/// Lazily built id index over KartDatabase. It stays null until the first
		/// GetKartDatabaseById call, and the kart list method reaches it only through that getter.
		/// </summary>
		private ArrayByIdCache kartDatabasesById;

		/// <summary>
		/// Looks up a kart template by numeric id. A uint cannot be null, so there is no guard, and
		/// the first call with any id builds the index.
		/// </summary>
		public KartTemplate GetKartDatabaseById(uint id) {
			// The index is rebuilt when none exists yet or when IsValidFor rejects it. The check
			// is passed the array the field holds now, so after ReadKey tag 1 replaces
			// KartDatabase, IsValidFor is asked about that new array rather than the one the index
			// was built from.
			if (kartDatabasesById == null || !kartDatabasesById.IsValidFor(KartDatabase)) {
				// A rebuild replaces the whole cache object with one constructed from the current
				// array and its length, so entries from an earlier array are not carried into the
				// new index.
				kartDatabasesById = new ArrayByIdCache(KartDatabase, KartDatabase.Length);
				foreach (KartTemplate item in KartDatabase) {
					// Null slots are skipped, so a hole in the table adds no entry and item.id is
					// never read on null.
					if (item != null) {
						// Items are written in array order. When two templates share an id, the
						// indexer is called for both, with the later one last.
						kartDatabasesById[item.id] = item;
					}
				}
			}
			// The boolean that TryGetValue returns is discarded. The result is whatever it leaves
			// in obj, cast to KartTemplate, so an unknown id shows up only through that value.
			object obj;
			kartDatabasesById.TryGetValue(id, out obj);
			return (KartTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array in which result[i] is GetKartDatabaseById(ids[i]), so the result
		/// has the same length and order as ids. For ids {5, 9}, num starts at 2; --num gives 1,
		/// filling result[1] from 9, then 0, filling result[0] from 5, and the next --num gives -1,
		/// which ends the loop. An empty ids array returns an empty array, and a null ids array
		/// throws at ids.Length.
		/// </summary>
		public KartTemplate[] GetKartDatabaseList(uint[] ids) {
			int num = ids.Length;
			KartTemplate[] array = new KartTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over TrackDatabase, keyed by each TrackTemplate's string id.
		/// </summary>
		private ArrayByIdCache trackDatabasesById;

		/// <summary>
		/// String-keyed lookup. A null id returns null before the index is looked at, so null never
		/// reaches TryGetValue and never causes a rebuild.
		/// </summary>
		public TrackTemplate GetTrackDatabaseById(string id) {
			object obj;
			if (id != null) {
				// Same rebuild rule as the kart lookup, applied to TrackDatabase, which ReadKey
				// replaces on tag 2.
				if (trackDatabasesById == null || !trackDatabasesById.IsValidFor(TrackDatabase)) {
					trackDatabasesById = new ArrayByIdCache(TrackDatabase, TrackDatabase.Length);
					foreach (TrackTemplate item in TrackDatabase) {
						if (item != null) {
							trackDatabasesById[item.id] = item;
						}
					}
				}
				trackDatabasesById.TryGetValue(id, out obj);
			} else {
				// obj must be definitely assigned on both branches before the cast, and on this
				// branch the cast yields a null TrackTemplate.
				obj = null;
			}
			return (TrackTemplate)obj;
		}

		/// <summary>
		/// Resolves track ids position by position. A null entry in ids becomes null at that index
		/// and does not stop the other entries from being resolved.
		/// </summary>
		public TrackTemplate[] GetTrackDatabaseList(string[] ids) {
			int num = ids.Length;
			TrackTemplate[] array = new TrackTemplate[num];
			while (--num >= 0) {
				array[num] = GetTrackDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over HandlingDatabase, the table read under tag 3.
		/// </summary>
		private ArrayByIdCache handlingDatabasesById;

		/// <summary>
		/// Returns the HandlingTemplate whose id matches, building the index on the first call with
		/// a non-null id. A null id returns null without building anything.
		/// </summary>
		public HandlingTemplate GetHandlingDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (handlingDatabasesById == null || !handlingDatabasesById.IsValidFor(HandlingDatabase)) {
					handlingDatabasesById = new ArrayByIdCache(HandlingDatabase, HandlingDatabase.Length);
					foreach (HandlingTemplate item in HandlingDatabase) {
						if (item != null) {
							handlingDatabasesById[item.id] = item;
						}
					}
				}
				handlingDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (HandlingTemplate)obj;
		}

		/// <summary>
		/// Each result slot holds the handling lookup for the id at the same index; ids of length
		/// zero give an empty result.
		/// </summary>
		public HandlingTemplate[] GetHandlingDatabaseList(string[] ids) {
			int num = ids.Length;
			HandlingTemplate[] array = new HandlingTemplate[num];
			while (--num >= 0) {
				array[num] = GetHandlingDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over WeaponDatabase (tag 4), built the first time a non-null weapon id is
		/// requested.
		/// </summary>
		private ArrayByIdCache weaponDatabasesById;

		/// <summary>
		/// Weapon lookup by string id. Null ids return null, and the cast assumes every indexed
		/// value came from WeaponDatabase.
		/// </summary>
		public WeaponTemplate GetWeaponDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (weaponDatabasesById == null || !weaponDatabasesById.IsValidFor(WeaponDatabase)) {
					weaponDatabasesById = new ArrayByIdCache(WeaponDatabase, WeaponDatabase.Length);
					foreach (WeaponTemplate item in WeaponDatabase) {
						if (item != null) {
							weaponDatabasesById[item.id] = item;
						}
					}
				}
				weaponDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (WeaponTemplate)obj;
		}

		/// <summary>
		/// Maps weapon ids to templates in place of position, calling GetWeaponDatabaseById once
		/// per id; only the first call can trigger a rebuild while the array stays unchanged.
		/// </summary>
		public WeaponTemplate[] GetWeaponDatabaseList(string[] ids) {
			int num = ids.Length;
			WeaponTemplate[] array = new WeaponTemplate[num];
			while (--num >= 0) {
				array[num] = GetWeaponDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over WeaponBoxDatabase, which ReadKey fills on tag 5.
		/// </summary>
		private ArrayByIdCache weaponBoxDatabasesById;

		/// <summary>
		/// Weapon box lookup by string id. As with the other string tables, a null id returns null
		/// before the cache is checked.
		/// </summary>
		public WeaponBoxTemplate GetWeaponBoxDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (weaponBoxDatabasesById == null || !weaponBoxDatabasesById.IsValidFor(WeaponBoxDatabase)) {
					weaponBoxDatabasesById = new ArrayByIdCache(WeaponBoxDatabase, WeaponBoxDatabase.Length);
					foreach (WeaponBoxTemplate item in WeaponBoxDatabase) {
						if (item != null) {
							weaponBoxDatabasesById[item.id] = item;
						}
					}
				}
				weaponBoxDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (WeaponBoxTemplate)obj;
		}

		/// <summary>
		/// Resolves weapon box ids in order, from the last index down to zero, into a same-length
		/// array.
		/// </summary>
		public WeaponBoxTemplate[] GetWeaponBoxDatabaseList(string[] ids) {
			int num = ids.Length;
			WeaponBoxTemplate[] array = new WeaponBoxTemplate[num];
			while (--num >= 0) {
				array[num] = GetWeaponBoxDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over BuffDatabase (tag 6).
		/// </summary>
		private ArrayByIdCache buffDatabasesById;

		/// <summary>
		/// Buff lookup. A rebuild happens here when the index is missing or IsValidFor rejects it
		/// for the array BuffDatabase now holds.
		/// </summary>
		public BuffTemplate GetBuffDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (buffDatabasesById == null || !buffDatabasesById.IsValidFor(BuffDatabase)) {
					buffDatabasesById = new ArrayByIdCache(BuffDatabase, BuffDatabase.Length);
					foreach (BuffTemplate item in BuffDatabase) {
						if (item != null) {
							buffDatabasesById[item.id] = item;
						}
					}
				}
				buffDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (BuffTemplate)obj;
		}

		/// <summary>
		/// Result index i always corresponds to ids[i], even though the loop fills it back to
		/// front.
		/// </summary>
		public BuffTemplate[] GetBuffDatabaseList(string[] ids) {
			int num = ids.Length;
			BuffTemplate[] array = new BuffTemplate[num];
			while (--num >= 0) {
				array[num] = GetBuffDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over CharacterDatabase (tag 7).
		/// </summary>
		private ArrayByIdCache characterDatabasesById;

		/// <summary>
		/// Character lookup by string id. A null id returns null, and null entries inside
		/// CharacterDatabase are never indexed.
		/// </summary>
		public CharacterTemplate GetCharacterDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (characterDatabasesById == null || !characterDatabasesById.IsValidFor(CharacterDatabase)) {
					characterDatabasesById = new ArrayByIdCache(CharacterDatabase, CharacterDatabase.Length);
					foreach (CharacterTemplate item in CharacterDatabase) {
						if (item != null) {
							characterDatabasesById[item.id] = item;
						}
					}
				}
				characterDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (CharacterTemplate)obj;
		}

		/// <summary>
		/// Resolves character ids into a same-length array, null wherever the id itself is null.
		/// </summary>
		public CharacterTemplate[] GetCharacterDatabaseList(string[] ids) {
			int num = ids.Length;
			CharacterTemplate[] array = new CharacterTemplate[num];
			while (--num >= 0) {
				array[num] = GetCharacterDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over SpeedBoostDatabase, filled from tag 8.
		/// </summary>
		private ArrayByIdCache speedBoostDatabasesById;

		/// <summary>
		/// Speed boost lookup. It scans SpeedBoostDatabase once per rebuild, then answers from the
		/// cache.
		/// </summary>
		public SpeedBoostTemplate GetSpeedBoostDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (speedBoostDatabasesById == null || !speedBoostDatabasesById.IsValidFor(SpeedBoostDatabase)) {
					speedBoostDatabasesById = new ArrayByIdCache(SpeedBoostDatabase, SpeedBoostDatabase.Length);
					foreach (SpeedBoostTemplate item in SpeedBoostDatabase) {
						if (item != null) {
							speedBoostDatabasesById[item.id] = item;
						}
					}
				}
				speedBoostDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (SpeedBoostTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of speed boost templates through GetSpeedBoostDatabaseById.
		/// </summary>
		public SpeedBoostTemplate[] GetSpeedBoostDatabaseList(string[] ids) {
			int num = ids.Length;
			SpeedBoostTemplate[] array = new SpeedBoostTemplate[num];
			while (--num >= 0) {
				array[num] = GetSpeedBoostDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over TrackEntityListDatabase (tag 9).
		/// </summary>
		private ArrayByIdCache trackEntityListDatabasesById;

		/// <summary>
		/// Track entity list lookup by string id. Its rebuild check compares against
		/// TrackEntityListDatabase specifically, not against TrackDatabase.
		/// </summary>
		public TrackEntityListTemplate GetTrackEntityListDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (trackEntityListDatabasesById == null || !trackEntityListDatabasesById.IsValidFor(TrackEntityListDatabase)) {
					trackEntityListDatabasesById = new ArrayByIdCache(TrackEntityListDatabase, TrackEntityListDatabase.Length);
					foreach (TrackEntityListTemplate item in TrackEntityListDatabase) {
						if (item != null) {
							trackEntityListDatabasesById[item.id] = item;
						}
					}
				}
				trackEntityListDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (TrackEntityListTemplate)obj;
		}

		/// <summary>
		/// Resolves track entity list ids one by one, preserving their positions.
		/// </summary>
		public TrackEntityListTemplate[] GetTrackEntityListDatabaseList(string[] ids) {
			int num = ids.Length;
			TrackEntityListTemplate[] array = new TrackEntityListTemplate[num];
			while (--num >= 0) {
				array[num] = GetTrackEntityListDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over ResourceTypeDatabase, whose elements are ResourceTemplate and which ReadKey
		/// fills on tag 10.
		/// </summary>
		private ArrayByIdCache resourceTypeDatabasesById;

		/// <summary>
		/// Resource type lookup. The method and field names say ResourceType while the returned
		/// type is ResourceTemplate, and the cast targets ResourceTemplate.
		/// </summary>
		public ResourceTemplate GetResourceTypeDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (resourceTypeDatabasesById == null || !resourceTypeDatabasesById.IsValidFor(ResourceTypeDatabase)) {
					resourceTypeDatabasesById = new ArrayByIdCache(ResourceTypeDatabase, ResourceTypeDatabase.Length);
					foreach (ResourceTemplate item in ResourceTypeDatabase) {
						if (item != null) {
							resourceTypeDatabasesById[item.id] = item;
						}
					}
				}
				resourceTypeDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (ResourceTemplate)obj;
		}

		/// <summary>
		/// Resolves resource type ids into a same-length ResourceTemplate array.
		/// </summary>
		public ResourceTemplate[] GetResourceTypeDatabaseList(string[] ids) {
			int num = ids.Length;
			ResourceTemplate[] array = new ResourceTemplate[num];
			while (--num >= 0) {
				array[num] = GetResourceTypeDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over KartVFXDatabase (tag 11).
		/// </summary>
		private ArrayByIdCache kartVFXDatabasesById;

		/// <summary>
		/// Kart VFX lookup by string id. It is keyed by string even though the kart table itself
		/// uses uint ids.
		/// </summary>
		public KartVFXTemplate GetKartVFXDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (kartVFXDatabasesById == null || !kartVFXDatabasesById.IsValidFor(KartVFXDatabase)) {
					kartVFXDatabasesById = new ArrayByIdCache(KartVFXDatabase, KartVFXDatabase.Length);
					foreach (KartVFXTemplate item in KartVFXDatabase) {
						if (item != null) {
							kartVFXDatabasesById[item.id] = item;
						}
					}
				}
				kartVFXDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (KartVFXTemplate)obj;
		}

		/// <summary>
		/// Resolves kart VFX ids position by position; a null ids array throws before any lookup.
		/// </summary>
		public KartVFXTemplate[] GetKartVFXDatabaseList(string[] ids) {
			int num = ids.Length;
			KartVFXTemplate[] array = new KartVFXTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartVFXDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over KartViewDatabase (tag 12).
		/// </summary>
		private ArrayByIdCache kartViewDatabasesById;

		/// <summary>
		/// Kart view lookup. A null id returns null, and other ids are answered from an index
		/// rebuilt only when IsValidFor rejects it.
		/// </summary>
		public KartViewTemplate GetKartViewDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (kartViewDatabasesById == null || !kartViewDatabasesById.IsValidFor(KartViewDatabase)) {
					kartViewDatabasesById = new ArrayByIdCache(KartViewDatabase, KartViewDatabase.Length);
					foreach (KartViewTemplate item in KartViewDatabase) {
						if (item != null) {
							kartViewDatabasesById[item.id] = item;
						}
					}
				}
				kartViewDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (KartViewTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of kart view templates.
		/// </summary>
		public KartViewTemplate[] GetKartViewDatabaseList(string[] ids) {
			int num = ids.Length;
			KartViewTemplate[] array = new KartViewTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartViewDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over TrackVFXDatabase (tag 13).
		/// </summary>
		private ArrayByIdCache trackVFXDatabasesById;

		/// <summary>
		/// Track VFX lookup by string id, using its own cache separate from the kart VFX one.
		/// </summary>
		public TrackVFXTemplate GetTrackVFXDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (trackVFXDatabasesById == null || !trackVFXDatabasesById.IsValidFor(TrackVFXDatabase)) {
					trackVFXDatabasesById = new ArrayByIdCache(TrackVFXDatabase, TrackVFXDatabase.Length);
					foreach (TrackVFXTemplate item in TrackVFXDatabase) {
						if (item != null) {
							trackVFXDatabasesById[item.id] = item;
						}
					}
				}
				trackVFXDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (TrackVFXTemplate)obj;
		}

		/// <summary>
		/// Resolves track VFX ids in order into an array of the same length.
		/// </summary>
		public TrackVFXTemplate[] GetTrackVFXDatabaseList(string[] ids) {
			int num = ids.Length;
			TrackVFXTemplate[] array = new TrackVFXTemplate[num];
			while (--num >= 0) {
				array[num] = GetTrackVFXDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over KartViewEventDatabase (tag 14).
		/// </summary>
		private ArrayByIdCache kartViewEventDatabasesById;

		/// <summary>
		/// Kart view event lookup. The first call with a non-null id walks KartViewEventDatabase,
		/// skipping null slots.
		/// </summary>
		public KartViewEventTemplate GetKartViewEventDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (kartViewEventDatabasesById == null || !kartViewEventDatabasesById.IsValidFor(KartViewEventDatabase)) {
					kartViewEventDatabasesById = new ArrayByIdCache(KartViewEventDatabase, KartViewEventDatabase.Length);
					foreach (KartViewEventTemplate item in KartViewEventDatabase) {
						if (item != null) {
							kartViewEventDatabasesById[item.id] = item;
						}
					}
				}
				kartViewEventDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (KartViewEventTemplate)obj;
		}

		/// <summary>
		/// Resolves kart view event ids one by one, keeping their positions.
		/// </summary>
		public KartViewEventTemplate[] GetKartViewEventDatabaseList(string[] ids) {
			int num = ids.Length;
			KartViewEventTemplate[] array = new KartViewEventTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartViewEventDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over WeightedWeaponDatabase (tag 15), separate from the WeaponDatabase index.
		/// </summary>
		private ArrayByIdCache weightedWeaponDatabasesById;

		/// <summary>
		/// Weighted weapon lookup by string id. It reads WeightedWeaponTemplate entries only, never
		/// the plain weapon table.
		/// </summary>
		public WeightedWeaponTemplate GetWeightedWeaponDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (weightedWeaponDatabasesById == null || !weightedWeaponDatabasesById.IsValidFor(WeightedWeaponDatabase)) {
					weightedWeaponDatabasesById = new ArrayByIdCache(WeightedWeaponDatabase, WeightedWeaponDatabase.Length);
					foreach (WeightedWeaponTemplate item in WeightedWeaponDatabase) {
						if (item != null) {
							weightedWeaponDatabasesById[item.id] = item;
						}
					}
				}
				weightedWeaponDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (WeightedWeaponTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of weighted weapon templates.
		/// </summary>
		public WeightedWeaponTemplate[] GetWeightedWeaponDatabaseList(string[] ids) {
			int num = ids.Length;
			WeightedWeaponTemplate[] array = new WeightedWeaponTemplate[num];
			while (--num >= 0) {
				array[num] = GetWeightedWeaponDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over PlayerLevels (tag 16). Unlike most tables, the field has no Database suffix.
		/// </summary>
		private ArrayByIdCache playerLevelsById;

		/// <summary>
		/// Player level lookup by string id, even though levels might look numeric; the key type
		/// comes from the id field of PlayerLevel as the indexer uses it.
		/// </summary>
		public PlayerLevel GetPlayerLevelById(string id) {
			object obj;
			if (id != null) {
				if (playerLevelsById == null || !playerLevelsById.IsValidFor(PlayerLevels)) {
					playerLevelsById = new ArrayByIdCache(PlayerLevels, PlayerLevels.Length);
					foreach (PlayerLevel item in PlayerLevels) {
						if (item != null) {
							playerLevelsById[item.id] = item;
						}
					}
				}
				playerLevelsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (PlayerLevel)obj;
		}

		/// <summary>
		/// Resolves level ids into a PlayerLevel array of the same length.
		/// </summary>
		public PlayerLevel[] GetPlayerLevelsList(string[] ids) {
			int num = ids.Length;
			PlayerLevel[] array = new PlayerLevel[num];
			while (--num >= 0) {
				array[num] = GetPlayerLevelById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over ArenaDatabase (tag 17).
		/// </summary>
		private ArrayByIdCache arenaDatabasesById;

		/// <summary>
		/// Arena lookup by string id. A null id returns null without building the index.
		/// </summary>
		public ArenaTemplate GetArenaDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (arenaDatabasesById == null || !arenaDatabasesById.IsValidFor(ArenaDatabase)) {
					arenaDatabasesById = new ArrayByIdCache(ArenaDatabase, ArenaDatabase.Length);
					foreach (ArenaTemplate item in ArenaDatabase) {
						if (item != null) {
							arenaDatabasesById[item.id] = item;
						}
					}
				}
				arenaDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (ArenaTemplate)obj;
		}

		/// <summary>
		/// Resolves arena ids position by position.
		/// </summary>
		public ArenaTemplate[] GetArenaDatabaseList(string[] ids) {
			int num = ids.Length;
			ArenaTemplate[] array = new ArenaTemplate[num];
			while (--num >= 0) {
				array[num] = GetArenaDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over ArenaRewardDatabase, whose elements are ArenaRaceRewardTemplate (tag 18).
		/// </summary>
		private ArrayByIdCache arenaRewardDatabasesById;

		/// <summary>
		/// Arena reward lookup, cast to ArenaRaceRewardTemplate.
		/// </summary>
		public ArenaRaceRewardTemplate GetArenaRewardDatabaseById(string id) {
			object obj;
			if (id != null) {
				if (arenaRewardDatabasesById == null || !arenaRewardDatabasesById.IsValidFor(ArenaRewardDatabase)) {
					arenaRewardDatabasesById = new ArrayByIdCache(ArenaRewardDatabase, ArenaRewardDatabase.Length);
					foreach (ArenaRaceRewardTemplate item in ArenaRewardDatabase) {
						if (item != null) {
							arenaRewardDatabasesById[item.id] = item;
						}
					}
				}
				arenaRewardDatabasesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (ArenaRaceRewardTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of arena race reward templates.
		/// </summary>
		public ArenaRaceRewardTemplate[] GetArenaRewardDatabaseList(string[] ids) {
			int num = ids.Length;
			ArenaRaceRewardTemplate[] array = new ArenaRaceRewardTemplate[num];
			while (--num >= 0) {
				array[num] = GetArenaRewardDatabaseById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over the KartUpgradePathGroup field (tag 19).
		/// </summary>
		private ArrayByIdCache kartUpgradePathGroupsById;

		/// <summary>
		/// Upgrade path group lookup. Here KartUpgradePathGroup names the field when used for
		/// IsValidFor, Length and as the foreach source, and names the type in the cast.
		/// </summary>
		public KartUpgradePathGroup GetKartUpgradePathGroupById(string id) {
			object obj;
			if (id != null) {
				if (kartUpgradePathGroupsById == null || !kartUpgradePathGroupsById.IsValidFor(KartUpgradePathGroup)) {
					kartUpgradePathGroupsById = new ArrayByIdCache(KartUpgradePathGroup, KartUpgradePathGroup.Length);
					foreach (KartUpgradePathGroup item in KartUpgradePathGroup) {
						if (item != null) {
							kartUpgradePathGroupsById[item.id] = item;
						}
					}
				}
				kartUpgradePathGroupsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (KartUpgradePathGroup)obj;
		}

		/// <summary>
		/// Resolves upgrade path group ids into an array of the same length.
		/// </summary>
		public KartUpgradePathGroup[] GetKartUpgradePathGroupList(string[] ids) {
			int num = ids.Length;
			KartUpgradePathGroup[] array = new KartUpgradePathGroup[num];
			while (--num >= 0) {
				array[num] = GetKartUpgradePathGroupById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over KartUpgradePath (tag 20), kept apart from the group index.
		/// </summary>
		private ArrayByIdCache kartUpgradePathsById;

		/// <summary>
		/// Upgrade path lookup by string id, returning a KartUpgradePathTemplate.
		/// </summary>
		public KartUpgradePathTemplate GetKartUpgradePathById(string id) {
			object obj;
			if (id != null) {
				if (kartUpgradePathsById == null || !kartUpgradePathsById.IsValidFor(KartUpgradePath)) {
					kartUpgradePathsById = new ArrayByIdCache(KartUpgradePath, KartUpgradePath.Length);
					foreach (KartUpgradePathTemplate item in KartUpgradePath) {
						if (item != null) {
							kartUpgradePathsById[item.id] = item;
						}
					}
				}
				kartUpgradePathsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (KartUpgradePathTemplate)obj;
		}

		/// <summary>
		/// Resolves upgrade path ids in order.
		/// </summary>
		public KartUpgradePathTemplate[] GetKartUpgradePathList(string[] ids) {
			int num = ids.Length;
			KartUpgradePathTemplate[] array = new KartUpgradePathTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartUpgradePathById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over SurfaceEntity (tag 21).
		/// </summary>
		private ArrayByIdCache surfaceEntitiesById;

		/// <summary>
		/// Surface entity lookup by string id. A null id returns null, and the rebuild is checked
		/// against the SurfaceEntity array.
		/// </summary>
		public SurfaceEntityTemplate GetSurfaceEntityById(string id) {
			object obj;
			if (id != null) {
				if (surfaceEntitiesById == null || !surfaceEntitiesById.IsValidFor(SurfaceEntity)) {
					surfaceEntitiesById = new ArrayByIdCache(SurfaceEntity, SurfaceEntity.Length);
					foreach (SurfaceEntityTemplate item in SurfaceEntity) {
						if (item != null) {
							surfaceEntitiesById[item.id] = item;
						}
					}
				}
				surfaceEntitiesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (SurfaceEntityTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of surface entity templates.
		/// </summary>
		public SurfaceEntityTemplate[] GetSurfaceEntityList(string[] ids) {
			int num = ids.Length;
			SurfaceEntityTemplate[] array = new SurfaceEntityTemplate[num];
			while (--num >= 0) {
				array[num] = GetSurfaceEntityById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over DriftBoostSet (tag 22).
		/// </summary>
		private ArrayByIdCache driftBoostSetsById;

		/// <summary>
		/// Drift boost set lookup; the index is built from every non-null element of DriftBoostSet.
		/// </summary>
		public DriftBoostSetTemplate GetDriftBoostSetById(string id) {
			object obj;
			if (id != null) {
				if (driftBoostSetsById == null || !driftBoostSetsById.IsValidFor(DriftBoostSet)) {
					driftBoostSetsById = new ArrayByIdCache(DriftBoostSet, DriftBoostSet.Length);
					foreach (DriftBoostSetTemplate item in DriftBoostSet) {
						if (item != null) {
							driftBoostSetsById[item.id] = item;
						}
					}
				}
				driftBoostSetsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (DriftBoostSetTemplate)obj;
		}

		/// <summary>
		/// Resolves drift boost set ids position by position.
		/// </summary>
		public DriftBoostSetTemplate[] GetDriftBoostSetList(string[] ids) {
			int num = ids.Length;
			DriftBoostSetTemplate[] array = new DriftBoostSetTemplate[num];
			while (--num >= 0) {
				array[num] = GetDriftBoostSetById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over KartPassive (tag 23).
		/// </summary>
		private ArrayByIdCache kartPassivesById;

		/// <summary>
		/// Kart passive lookup by string id.
		/// </summary>
		public KartPassiveTemplate GetKartPassiveById(string id) {
			object obj;
			if (id != null) {
				if (kartPassivesById == null || !kartPassivesById.IsValidFor(KartPassive)) {
					kartPassivesById = new ArrayByIdCache(KartPassive, KartPassive.Length);
					foreach (KartPassiveTemplate item in KartPassive) {
						if (item != null) {
							kartPassivesById[item.id] = item;
						}
					}
				}
				kartPassivesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (KartPassiveTemplate)obj;
		}

		/// <summary>
		/// Resolves kart passive ids into a same-length array.
		/// </summary>
		public KartPassiveTemplate[] GetKartPassiveList(string[] ids) {
			int num = ids.Length;
			KartPassiveTemplate[] array = new KartPassiveTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartPassiveById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over PassiveBehaviour (tag 24).
		/// </summary>
		private ArrayByIdCache passiveBehavioursById;

		/// <summary>
		/// Passive behaviour lookup. It is separate from both the kart and track passive indexes.
		/// </summary>
		public PassiveBehaviourTemplate GetPassiveBehaviourById(string id) {
			object obj;
			if (id != null) {
				if (passiveBehavioursById == null || !passiveBehavioursById.IsValidFor(PassiveBehaviour)) {
					passiveBehavioursById = new ArrayByIdCache(PassiveBehaviour, PassiveBehaviour.Length);
					foreach (PassiveBehaviourTemplate item in PassiveBehaviour) {
						if (item != null) {
							passiveBehavioursById[item.id] = item;
						}
					}
				}
				passiveBehavioursById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (PassiveBehaviourTemplate)obj;
		}

		/// <summary>
		/// Resolves passive behaviour ids in order.
		/// </summary>
		public PassiveBehaviourTemplate[] GetPassiveBehaviourList(string[] ids) {
			int num = ids.Length;
			PassiveBehaviourTemplate[] array = new PassiveBehaviourTemplate[num];
			while (--num >= 0) {
				array[num] = GetPassiveBehaviourById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over TrackPassive (tag 25).
		/// </summary>
		private ArrayByIdCache trackPassivesById;

		/// <summary>
		/// Track passive lookup by string id.
		/// </summary>
		public TrackPassiveTemplate GetTrackPassiveById(string id) {
			object obj;
			if (id != null) {
				if (trackPassivesById == null || !trackPassivesById.IsValidFor(TrackPassive)) {
					trackPassivesById = new ArrayByIdCache(TrackPassive, TrackPassive.Length);
					foreach (TrackPassiveTemplate item in TrackPassive) {
						if (item != null) {
							trackPassivesById[item.id] = item;
						}
					}
				}
				trackPassivesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (TrackPassiveTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of track passive templates.
		/// </summary>
		public TrackPassiveTemplate[] GetTrackPassiveList(string[] ids) {
			int num = ids.Length;
			TrackPassiveTemplate[] array = new TrackPassiveTemplate[num];
			while (--num >= 0) {
				array[num] = GetTrackPassiveById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over Obstacle (tag 26).
		/// </summary>
		private ArrayByIdCache obstaclesById;

		/// <summary>
		/// Obstacle lookup. A null id returns null; other ids go through the cache.
		/// </summary>
		public ObstacleTemplate GetObstacleById(string id) {
			object obj;
			if (id != null) {
				if (obstaclesById == null || !obstaclesById.IsValidFor(Obstacle)) {
					obstaclesById = new ArrayByIdCache(Obstacle, Obstacle.Length);
					foreach (ObstacleTemplate item in Obstacle) {
						if (item != null) {
							obstaclesById[item.id] = item;
						}
					}
				}
				obstaclesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (ObstacleTemplate)obj;
		}

		/// <summary>
		/// Resolves obstacle ids position by position.
		/// </summary>
		public ObstacleTemplate[] GetObstacleList(string[] ids) {
			int num = ids.Length;
			ObstacleTemplate[] array = new ObstacleTemplate[num];
			while (--num >= 0) {
				array[num] = GetObstacleById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over AiGroup (tag 27).
		/// </summary>
		private ArrayByIdCache aiGroupsById;

		/// <summary>
		/// AI group lookup by string id.
		/// </summary>
		public AiGroupTemplate GetAiGroupById(string id) {
			object obj;
			if (id != null) {
				if (aiGroupsById == null || !aiGroupsById.IsValidFor(AiGroup)) {
					aiGroupsById = new ArrayByIdCache(AiGroup, AiGroup.Length);
					foreach (AiGroupTemplate item in AiGroup) {
						if (item != null) {
							aiGroupsById[item.id] = item;
						}
					}
				}
				aiGroupsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (AiGroupTemplate)obj;
		}

		/// <summary>
		/// Resolves AI group ids into an array of the same length.
		/// </summary>
		public AiGroupTemplate[] GetAiGroupList(string[] ids) {
			int num = ids.Length;
			AiGroupTemplate[] array = new AiGroupTemplate[num];
			while (--num >= 0) {
				array[num] = GetAiGroupById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over AiAbility (tag 28).
		/// </summary>
		private ArrayByIdCache aiAbilitiesById;

		/// <summary>
		/// AI ability lookup by string id.
		/// </summary>
		public AiAbilityTemplate GetAiAbilityById(string id) {
			object obj;
			if (id != null) {
				if (aiAbilitiesById == null || !aiAbilitiesById.IsValidFor(AiAbility)) {
					aiAbilitiesById = new ArrayByIdCache(AiAbility, AiAbility.Length);
					foreach (AiAbilityTemplate item in AiAbility) {
						if (item != null) {
							aiAbilitiesById[item.id] = item;
						}
					}
				}
				aiAbilitiesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (AiAbilityTemplate)obj;
		}

		/// <summary>
		/// Resolves AI ability ids in order.
		/// </summary>
		public AiAbilityTemplate[] GetAiAbilityList(string[] ids) {
			int num = ids.Length;
			AiAbilityTemplate[] array = new AiAbilityTemplate[num];
			while (--num >= 0) {
				array[num] = GetAiAbilityById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over SessionGoal (tag 29).
		/// </summary>
		private ArrayByIdCache sessionGoalsById;

		/// <summary>
		/// Session goal lookup by string id.
		/// </summary>
		public SessionGoalTemplate GetSessionGoalById(string id) {
			object obj;
			if (id != null) {
				if (sessionGoalsById == null || !sessionGoalsById.IsValidFor(SessionGoal)) {
					sessionGoalsById = new ArrayByIdCache(SessionGoal, SessionGoal.Length);
					foreach (SessionGoalTemplate item in SessionGoal) {
						if (item != null) {
							sessionGoalsById[item.id] = item;
						}
					}
				}
				sessionGoalsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (SessionGoalTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of session goal templates.
		/// </summary>
		public SessionGoalTemplate[] GetSessionGoalList(string[] ids) {
			int num = ids.Length;
			SessionGoalTemplate[] array = new SessionGoalTemplate[num];
			while (--num >= 0) {
				array[num] = GetSessionGoalById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over FeatureFlag (tag 30).
		/// </summary>
		private ArrayByIdCache featureFlagsById;

		/// <summary>
		/// Feature flag lookup by string id. A flag missing from the table comes back as whatever
		/// TryGetValue leaves in obj, not as a default template.
		/// </summary>
		public FeatureFlagTemplate GetFeatureFlagById(string id) {
			object obj;
			if (id != null) {
				if (featureFlagsById == null || !featureFlagsById.IsValidFor(FeatureFlag)) {
					featureFlagsById = new ArrayByIdCache(FeatureFlag, FeatureFlag.Length);
					foreach (FeatureFlagTemplate item in FeatureFlag) {
						if (item != null) {
							featureFlagsById[item.id] = item;
						}
					}
				}
				featureFlagsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (FeatureFlagTemplate)obj;
		}

		/// <summary>
		/// Resolves feature flag ids position by position.
		/// </summary>
		public FeatureFlagTemplate[] GetFeatureFlagList(string[] ids) {
			int num = ids.Length;
			FeatureFlagTemplate[] array = new FeatureFlagTemplate[num];
			while (--num >= 0) {
				array[num] = GetFeatureFlagById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over KartSkin (tag 31), the second uint-keyed table.
		/// </summary>
		private ArrayByIdCache kartSkinsById;

		/// <summary>
		/// Skin lookup by numeric id. As with karts, there is no null guard, so any call may build
		/// the index.
		/// </summary>
		public KartSkinTemplate GetKartSkinById(uint id) {
			if (kartSkinsById == null || !kartSkinsById.IsValidFor(KartSkin)) {
				kartSkinsById = new ArrayByIdCache(KartSkin, KartSkin.Length);
				foreach (KartSkinTemplate item in KartSkin) {
					if (item != null) {
						kartSkinsById[item.id] = item;
					}
				}
			}
			object obj;
			kartSkinsById.TryGetValue(id, out obj);
			return (KartSkinTemplate)obj;
		}

		/// <summary>
		/// Resolves skin ids from a uint array into a same-length array.
		/// </summary>
		public KartSkinTemplate[] GetKartSkinList(uint[] ids) {
			int num = ids.Length;
			KartSkinTemplate[] array = new KartSkinTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartSkinById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over KartTint (tag 32).
		/// </summary>
		private ArrayByIdCache kartTintsById;

		/// <summary>
		/// Tint lookup by uint id. It follows the kart pattern: rebuild check first, then
		/// TryGetValue.
		/// </summary>
		public KartTintTemplate GetKartTintById(uint id) {
			if (kartTintsById == null || !kartTintsById.IsValidFor(KartTint)) {
				kartTintsById = new ArrayByIdCache(KartTint, KartTint.Length);
				foreach (KartTintTemplate item in KartTint) {
					if (item != null) {
						kartTintsById[item.id] = item;
					}
				}
			}
			object obj;
			kartTintsById.TryGetValue(id, out obj);
			return (KartTintTemplate)obj;
		}

		/// <summary>
		/// Resolves tint ids position by position.
		/// </summary>
		public KartTintTemplate[] GetKartTintList(uint[] ids) {
			int num = ids.Length;
			KartTintTemplate[] array = new KartTintTemplate[num];
			while (--num >= 0) {
				array[num] = GetKartTintById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over GachaBox (tag 33).
		/// </summary>
		private ArrayByIdCache gachaBoxsById;

		/// <summary>
		/// Gacha box lookup by uint id. Gacha prizes, by contrast, use string ids.
		/// </summary>
		public GachaBoxTemplate GetGachaBoxById(uint id) {
			if (gachaBoxsById == null || !gachaBoxsById.IsValidFor(GachaBox)) {
				gachaBoxsById = new ArrayByIdCache(GachaBox, GachaBox.Length);
				foreach (GachaBoxTemplate item in GachaBox) {
					if (item != null) {
						gachaBoxsById[item.id] = item;
					}
				}
			}
			object obj;
			gachaBoxsById.TryGetValue(id, out obj);
			return (GachaBoxTemplate)obj;
		}

		/// <summary>
		/// Resolves gacha box ids in order.
		/// </summary>
		public GachaBoxTemplate[] GetGachaBoxList(uint[] ids) {
			int num = ids.Length;
			GachaBoxTemplate[] array = new GachaBoxTemplate[num];
			while (--num >= 0) {
				array[num] = GetGachaBoxById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over GachaPrize (tag 34).
		/// </summary>
		private ArrayByIdCache gachaPrizesById;

		/// <summary>
		/// Gacha prize lookup by string id; a null id returns null.
		/// </summary>
		public GachaPrizeTemplate GetGachaPrizeById(string id) {
			object obj;
			if (id != null) {
				if (gachaPrizesById == null || !gachaPrizesById.IsValidFor(GachaPrize)) {
					gachaPrizesById = new ArrayByIdCache(GachaPrize, GachaPrize.Length);
					foreach (GachaPrizeTemplate item in GachaPrize) {
						if (item != null) {
							gachaPrizesById[item.id] = item;
						}
					}
				}
				gachaPrizesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (GachaPrizeTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of gacha prize templates.
		/// </summary>
		public GachaPrizeTemplate[] GetGachaPrizeList(string[] ids) {
			int num = ids.Length;
			GachaPrizeTemplate[] array = new GachaPrizeTemplate[num];
			while (--num >= 0) {
				array[num] = GetGachaPrizeById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over SmallJumpEntity. Its tag is 36, since no table uses 35.
		/// </summary>
		private ArrayByIdCache smallJumpEntitiesById;

		/// <summary>
		/// Small jump entity lookup by string id.
		/// </summary>
		public SmallJumpEntityTemplate GetSmallJumpEntityById(string id) {
			object obj;
			if (id != null) {
				if (smallJumpEntitiesById == null || !smallJumpEntitiesById.IsValidFor(SmallJumpEntity)) {
					smallJumpEntitiesById = new ArrayByIdCache(SmallJumpEntity, SmallJumpEntity.Length);
					foreach (SmallJumpEntityTemplate item in SmallJumpEntity) {
						if (item != null) {
							smallJumpEntitiesById[item.id] = item;
						}
					}
				}
				smallJumpEntitiesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (SmallJumpEntityTemplate)obj;
		}

		/// <summary>
		/// Resolves small jump entity ids position by position.
		/// </summary>
		public SmallJumpEntityTemplate[] GetSmallJumpEntityList(string[] ids) {
			int num = ids.Length;
			SmallJumpEntityTemplate[] array = new SmallJumpEntityTemplate[num];
			while (--num >= 0) {
				array[num] = GetSmallJumpEntityById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over the graphicsScaling field (tag 37).
		/// </summary>
		private ArrayByIdCache graphicsScalingsById;

		/// <summary>
		/// Graphics scaling lookup by string id, returning GraphicsScalingModules rather than a
		/// Template type.
		/// </summary>
		public GraphicsScalingModules GetGraphicsScalingById(string id) {
			object obj;
			if (id != null) {
				if (graphicsScalingsById == null || !graphicsScalingsById.IsValidFor(graphicsScaling)) {
					graphicsScalingsById = new ArrayByIdCache(graphicsScaling, graphicsScaling.Length);
					foreach (GraphicsScalingModules item in graphicsScaling) {
						if (item != null) {
							graphicsScalingsById[item.id] = item;
						}
					}
				}
				graphicsScalingsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (GraphicsScalingModules)obj;
		}

		/// <summary>
		/// Resolves graphics scaling ids in order.
		/// </summary>
		public GraphicsScalingModules[] GetGraphicsScalingList(string[] ids) {
			int num = ids.Length;
			GraphicsScalingModules[] array = new GraphicsScalingModules[num];
			while (--num >= 0) {
				array[num] = GetGraphicsScalingById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over GarageLevelReward (tag 38).
		/// </summary>
		private ArrayByIdCache garageLevelRewardsById;

		/// <summary>
		/// Garage level reward lookup by uint id.
		/// </summary>
		public GarageLevelRewardTemplate GetGarageLevelRewardById(uint id) {
			if (garageLevelRewardsById == null || !garageLevelRewardsById.IsValidFor(GarageLevelReward)) {
				garageLevelRewardsById = new ArrayByIdCache(GarageLevelReward, GarageLevelReward.Length);
				foreach (GarageLevelRewardTemplate item in GarageLevelReward) {
					if (item != null) {
						garageLevelRewardsById[item.id] = item;
					}
				}
			}
			object obj;
			garageLevelRewardsById.TryGetValue(id, out obj);
			return (GarageLevelRewardTemplate)obj;
		}

		/// <summary>
		/// Resolves garage level reward ids into a same-length array.
		/// </summary>
		public GarageLevelRewardTemplate[] GetGarageLevelRewardList(uint[] ids) {
			int num = ids.Length;
			GarageLevelRewardTemplate[] array = new GarageLevelRewardTemplate[num];
			while (--num >= 0) {
				array[num] = GetGarageLevelRewardById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over ShopItems (tag 39).
		/// </summary>
		private ArrayByIdCache shopItemsById;

		/// <summary>
		/// Shop item lookup by uint id.
		/// </summary>
		public ShopItem GetShopItemById(uint id) {
			if (shopItemsById == null || !shopItemsById.IsValidFor(ShopItems)) {
				shopItemsById = new ArrayByIdCache(ShopItems, ShopItems.Length);
				foreach (ShopItem item in ShopItems) {
					if (item != null) {
						shopItemsById[item.id] = item;
					}
				}
			}
			object obj;
			shopItemsById.TryGetValue(id, out obj);
			return (ShopItem)obj;
		}

		/// <summary>
		/// Resolves shop item ids position by position.
		/// </summary>
		public ShopItem[] GetShopItemsList(uint[] ids) {
			int num = ids.Length;
			ShopItem[] array = new ShopItem[num];
			while (--num >= 0) {
				array[num] = GetShopItemById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over TutorialTryptics (tag 40).
		/// </summary>
		private ArrayByIdCache tutorialTrypticsById;

		/// <summary>
		/// Tutorial tryptic lookup by string id.
		/// </summary>
		public TutorialTryptic GetTutorialTrypticById(string id) {
			object obj;
			if (id != null) {
				if (tutorialTrypticsById == null || !tutorialTrypticsById.IsValidFor(TutorialTryptics)) {
					tutorialTrypticsById = new ArrayByIdCache(TutorialTryptics, TutorialTryptics.Length);
					foreach (TutorialTryptic item in TutorialTryptics) {
						if (item != null) {
							tutorialTrypticsById[item.id] = item;
						}
					}
				}
				tutorialTrypticsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (TutorialTryptic)obj;
		}

		/// <summary>
		/// Resolves tutorial tryptic ids in order.
		/// </summary>
		public TutorialTryptic[] GetTutorialTrypticsList(string[] ids) {
			int num = ids.Length;
			TutorialTryptic[] array = new TutorialTryptic[num];
			while (--num >= 0) {
				array[num] = GetTutorialTrypticById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over GachaBoxItemDisplays (tag 41), keyed by uint.
		/// </summary>
		private ArrayByIdCache gachaBoxItemDisplaysById;

		/// <summary>
		/// Gacha box item display lookup by uint id, independent of the GachaBox index.
		/// </summary>
		public GachaBoxItemDisplay GetGachaBoxItemDisplayById(uint id) {
			if (gachaBoxItemDisplaysById == null || !gachaBoxItemDisplaysById.IsValidFor(GachaBoxItemDisplays)) {
				gachaBoxItemDisplaysById = new ArrayByIdCache(GachaBoxItemDisplays, GachaBoxItemDisplays.Length);
				foreach (GachaBoxItemDisplay item in GachaBoxItemDisplays) {
					if (item != null) {
						gachaBoxItemDisplaysById[item.id] = item;
					}
				}
			}
			object obj;
			gachaBoxItemDisplaysById.TryGetValue(id, out obj);
			return (GachaBoxItemDisplay)obj;
		}

		/// <summary>
		/// Builds a parallel array of gacha box item displays.
		/// </summary>
		public GachaBoxItemDisplay[] GetGachaBoxItemDisplaysList(uint[] ids) {
			int num = ids.Length;
			GachaBoxItemDisplay[] array = new GachaBoxItemDisplay[num];
			while (--num >= 0) {
				array[num] = GetGachaBoxItemDisplayById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over HonorReward (tag 42).
		/// </summary>
		private ArrayByIdCache honorRewardsById;

		/// <summary>
		/// Honor reward lookup by uint id.
		/// </summary>
		public HonorRewardTemplate GetHonorRewardById(uint id) {
			if (honorRewardsById == null || !honorRewardsById.IsValidFor(HonorReward)) {
				honorRewardsById = new ArrayByIdCache(HonorReward, HonorReward.Length);
				foreach (HonorRewardTemplate item in HonorReward) {
					if (item != null) {
						honorRewardsById[item.id] = item;
					}
				}
			}
			object obj;
			honorRewardsById.TryGetValue(id, out obj);
			return (HonorRewardTemplate)obj;
		}

		/// <summary>
		/// Resolves honor reward ids position by position.
		/// </summary>
		public HonorRewardTemplate[] GetHonorRewardList(uint[] ids) {
			int num = ids.Length;
			HonorRewardTemplate[] array = new HonorRewardTemplate[num];
			while (--num >= 0) {
				array[num] = GetHonorRewardById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over LoadingTips (tag 43).
		/// </summary>
		private ArrayByIdCache loadingTipsById;

		/// <summary>
		/// Loading tip lookup by uint id.
		/// </summary>
		public LoadingTipTemplate GetLoadingTipById(uint id) {
			if (loadingTipsById == null || !loadingTipsById.IsValidFor(LoadingTips)) {
				loadingTipsById = new ArrayByIdCache(LoadingTips, LoadingTips.Length);
				foreach (LoadingTipTemplate item in LoadingTips) {
					if (item != null) {
						loadingTipsById[item.id] = item;
					}
				}
			}
			object obj;
			loadingTipsById.TryGetValue(id, out obj);
			return (LoadingTipTemplate)obj;
		}

		/// <summary>
		/// Resolves loading tip ids in order.
		/// </summary>
		public LoadingTipTemplate[] GetLoadingTipsList(uint[] ids) {
			int num = ids.Length;
			LoadingTipTemplate[] array = new LoadingTipTemplate[num];
			while (--num >= 0) {
				array[num] = GetLoadingTipById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over AiOpponent (tag 44).
		/// </summary>
		private ArrayByIdCache aiOpponentsById;

		/// <summary>
		/// AI opponent lookup by string id.
		/// </summary>
		public AiOpponentTemplate GetAiOpponentById(string id) {
			object obj;
			if (id != null) {
				if (aiOpponentsById == null || !aiOpponentsById.IsValidFor(AiOpponent)) {
					aiOpponentsById = new ArrayByIdCache(AiOpponent, AiOpponent.Length);
					foreach (AiOpponentTemplate item in AiOpponent) {
						if (item != null) {
							aiOpponentsById[item.id] = item;
						}
					}
				}
				aiOpponentsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (AiOpponentTemplate)obj;
		}

		/// <summary>
		/// Resolves AI opponent ids into a same-length array.
		/// </summary>
		public AiOpponentTemplate[] GetAiOpponentList(string[] ids) {
			int num = ids.Length;
			AiOpponentTemplate[] array = new AiOpponentTemplate[num];
			while (--num >= 0) {
				array[num] = GetAiOpponentById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over GenericCharacterDialogs (tag 45).
		/// </summary>
		private ArrayByIdCache genericCharacterDialogsById;

		/// <summary>
		/// Generic character dialog lookup by string id.
		/// </summary>
		public GenericCharacterDialogTemplate GetGenericCharacterDialogById(string id) {
			object obj;
			if (id != null) {
				if (genericCharacterDialogsById == null || !genericCharacterDialogsById.IsValidFor(GenericCharacterDialogs)) {
					genericCharacterDialogsById = new ArrayByIdCache(GenericCharacterDialogs, GenericCharacterDialogs.Length);
					foreach (GenericCharacterDialogTemplate item in GenericCharacterDialogs) {
						if (item != null) {
							genericCharacterDialogsById[item.id] = item;
						}
					}
				}
				genericCharacterDialogsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (GenericCharacterDialogTemplate)obj;
		}

		/// <summary>
		/// Resolves dialog ids position by position.
		/// </summary>
		public GenericCharacterDialogTemplate[] GetGenericCharacterDialogsList(string[] ids) {
			int num = ids.Length;
			GenericCharacterDialogTemplate[] array = new GenericCharacterDialogTemplate[num];
			while (--num >= 0) {
				array[num] = GetGenericCharacterDialogById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over DailyChallenges (tag 46).
		/// </summary>
		private ArrayByIdCache dailyChallengesById;

		/// <summary>
		/// Daily challenge lookup by string id.
		/// </summary>
		public DailyChallengeTemplate GetDailyChallengeById(string id) {
			object obj;
			if (id != null) {
				if (dailyChallengesById == null || !dailyChallengesById.IsValidFor(DailyChallenges)) {
					dailyChallengesById = new ArrayByIdCache(DailyChallenges, DailyChallenges.Length);
					foreach (DailyChallengeTemplate item in DailyChallenges) {
						if (item != null) {
							dailyChallengesById[item.id] = item;
						}
					}
				}
				dailyChallengesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (DailyChallengeTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of daily challenge templates.
		/// </summary>
		public DailyChallengeTemplate[] GetDailyChallengesList(string[] ids) {
			int num = ids.Length;
			DailyChallengeTemplate[] array = new DailyChallengeTemplate[num];
			while (--num >= 0) {
				array[num] = GetDailyChallengeById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over DailyChallengeRequirements. Its tag is 48, since 47 has no table.
		/// </summary>
		private ArrayByIdCache dailyChallengeRequirementsById;

		/// <summary>
		/// Daily challenge requirement lookup by string id.
		/// </summary>
		public DailyChallengeRequirement GetDailyChallengeRequirementById(string id) {
			object obj;
			if (id != null) {
				if (dailyChallengeRequirementsById == null || !dailyChallengeRequirementsById.IsValidFor(DailyChallengeRequirements)) {
					dailyChallengeRequirementsById = new ArrayByIdCache(DailyChallengeRequirements, DailyChallengeRequirements.Length);
					foreach (DailyChallengeRequirement item in DailyChallengeRequirements) {
						if (item != null) {
							dailyChallengeRequirementsById[item.id] = item;
						}
					}
				}
				dailyChallengeRequirementsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (DailyChallengeRequirement)obj;
		}

		/// <summary>
		/// Resolves requirement ids in order.
		/// </summary>
		public DailyChallengeRequirement[] GetDailyChallengeRequirementsList(string[] ids) {
			int num = ids.Length;
			DailyChallengeRequirement[] array = new DailyChallengeRequirement[num];
			while (--num >= 0) {
				array[num] = GetDailyChallengeRequirementById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over RaceRewards (tag 49).
		/// </summary>
		private ArrayByIdCache raceRewardsById;

		/// <summary>
		/// Race reward lookup. The method name is singular while the field and list method are
		/// plural.
		/// </summary>
		public RaceRewardsTemplate GetRaceRewardById(string id) {
			object obj;
			if (id != null) {
				if (raceRewardsById == null || !raceRewardsById.IsValidFor(RaceRewards)) {
					raceRewardsById = new ArrayByIdCache(RaceRewards, RaceRewards.Length);
					foreach (RaceRewardsTemplate item in RaceRewards) {
						if (item != null) {
							raceRewardsById[item.id] = item;
						}
					}
				}
				raceRewardsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (RaceRewardsTemplate)obj;
		}

		/// <summary>
		/// Resolves race reward ids position by position.
		/// </summary>
		public RaceRewardsTemplate[] GetRaceRewardsList(string[] ids) {
			int num = ids.Length;
			RaceRewardsTemplate[] array = new RaceRewardsTemplate[num];
			while (--num >= 0) {
				array[num] = GetRaceRewardById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over LanguageFlags (tag 50).
		/// </summary>
		private ArrayByIdCache languageFlagsById;

		/// <summary>
		/// Language flag lookup by uint id.
		/// </summary>
		public LanguageFlag GetLanguageFlagById(uint id) {
			if (languageFlagsById == null || !languageFlagsById.IsValidFor(LanguageFlags)) {
				languageFlagsById = new ArrayByIdCache(LanguageFlags, LanguageFlags.Length);
				foreach (LanguageFlag item in LanguageFlags) {
					if (item != null) {
						languageFlagsById[item.id] = item;
					}
				}
			}
			object obj;
			languageFlagsById.TryGetValue(id, out obj);
			return (LanguageFlag)obj;
		}

		/// <summary>
		/// Resolves language flag ids into a same-length array.
		/// </summary>
		public LanguageFlag[] GetLanguageFlagsList(uint[] ids) {
			int num = ids.Length;
			LanguageFlag[] array = new LanguageFlag[num];
			while (--num >= 0) {
				array[num] = GetLanguageFlagById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over the DailyChallengeRetryCost field (tag 51).
		/// </summary>
		private ArrayByIdCache dailyChallengeRetryCostsById;

		/// <summary>
		/// Retry cost lookup by string id. The field and the type share one name, resolved as field
		/// or type by context.
		/// </summary>
		public DailyChallengeRetryCost GetDailyChallengeRetryCostById(string id) {
			object obj;
			if (id != null) {
				if (dailyChallengeRetryCostsById == null || !dailyChallengeRetryCostsById.IsValidFor(DailyChallengeRetryCost)) {
					dailyChallengeRetryCostsById = new ArrayByIdCache(DailyChallengeRetryCost, DailyChallengeRetryCost.Length);
					foreach (DailyChallengeRetryCost item in DailyChallengeRetryCost) {
						if (item != null) {
							dailyChallengeRetryCostsById[item.id] = item;
						}
					}
				}
				dailyChallengeRetryCostsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (DailyChallengeRetryCost)obj;
		}

		/// <summary>
		/// Resolves retry cost ids in order.
		/// </summary>
		public DailyChallengeRetryCost[] GetDailyChallengeRetryCostList(string[] ids) {
			int num = ids.Length;
			DailyChallengeRetryCost[] array = new DailyChallengeRetryCost[num];
			while (--num >= 0) {
				array[num] = GetDailyChallengeRetryCostById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over LocalNotifications (tag 52), whose elements are LocalNotificationConfig.
		/// </summary>
		private ArrayByIdCache localNotificationsById;

		/// <summary>
		/// Local notification lookup by string id.
		/// </summary>
		public LocalNotificationConfig GetLocalNotificationById(string id) {
			object obj;
			if (id != null) {
				if (localNotificationsById == null || !localNotificationsById.IsValidFor(LocalNotifications)) {
					localNotificationsById = new ArrayByIdCache(LocalNotifications, LocalNotifications.Length);
					foreach (LocalNotificationConfig item in LocalNotifications) {
						if (item != null) {
							localNotificationsById[item.id] = item;
						}
					}
				}
				localNotificationsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (LocalNotificationConfig)obj;
		}

		/// <summary>
		/// Resolves notification ids position by position.
		/// </summary>
		public LocalNotificationConfig[] GetLocalNotificationsList(string[] ids) {
			int num = ids.Length;
			LocalNotificationConfig[] array = new LocalNotificationConfig[num];
			while (--num >= 0) {
				array[num] = GetLocalNotificationById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over SpecialErrorDialogs (tag 53).
		/// </summary>
		private ArrayByIdCache specialErrorDialogsById;

		/// <summary>
		/// Special error dialog lookup by string id.
		/// </summary>
		public SpecialErrorDialogTemplate GetSpecialErrorDialogById(string id) {
			object obj;
			if (id != null) {
				if (specialErrorDialogsById == null || !specialErrorDialogsById.IsValidFor(SpecialErrorDialogs)) {
					specialErrorDialogsById = new ArrayByIdCache(SpecialErrorDialogs, SpecialErrorDialogs.Length);
					foreach (SpecialErrorDialogTemplate item in SpecialErrorDialogs) {
						if (item != null) {
							specialErrorDialogsById[item.id] = item;
						}
					}
				}
				specialErrorDialogsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (SpecialErrorDialogTemplate)obj;
		}

		/// <summary>
		/// Builds a parallel array of special error dialog templates.
		/// </summary>
		public SpecialErrorDialogTemplate[] GetSpecialErrorDialogsList(string[] ids) {
			int num = ids.Length;
			SpecialErrorDialogTemplate[] array = new SpecialErrorDialogTemplate[num];
			while (--num >= 0) {
				array[num] = GetSpecialErrorDialogById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over StartLineBuffs (tag 54), separate from the BuffDatabase index.
		/// </summary>
		private ArrayByIdCache startLineBuffsById;

		/// <summary>
		/// Start line buff lookup by string id.
		/// </summary>
		public StartLineBuffTemplate GetStartLineBuffById(string id) {
			object obj;
			if (id != null) {
				if (startLineBuffsById == null || !startLineBuffsById.IsValidFor(StartLineBuffs)) {
					startLineBuffsById = new ArrayByIdCache(StartLineBuffs, StartLineBuffs.Length);
					foreach (StartLineBuffTemplate item in StartLineBuffs) {
						if (item != null) {
							startLineBuffsById[item.id] = item;
						}
					}
				}
				startLineBuffsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (StartLineBuffTemplate)obj;
		}

		/// <summary>
		/// Resolves start line buff ids in order.
		/// </summary>
		public StartLineBuffTemplate[] GetStartLineBuffsList(string[] ids) {
			int num = ids.Length;
			StartLineBuffTemplate[] array = new StartLineBuffTemplate[num];
			while (--num >= 0) {
				array[num] = GetStartLineBuffById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over DailyChallengeDifficulties (tag 55).
		/// </summary>
		private ArrayByIdCache dailyChallengeDifficultiesById;

		/// <summary>
		/// Difficulty lookup by string id.
		/// </summary>
		public DailyChallengeDifficultyTemplate GetDailyChallengeDifficultyById(string id) {
			object obj;
			if (id != null) {
				if (dailyChallengeDifficultiesById == null || !dailyChallengeDifficultiesById.IsValidFor(DailyChallengeDifficulties)) {
					dailyChallengeDifficultiesById = new ArrayByIdCache(DailyChallengeDifficulties, DailyChallengeDifficulties.Length);
					foreach (DailyChallengeDifficultyTemplate item in DailyChallengeDifficulties) {
						if (item != null) {
							dailyChallengeDifficultiesById[item.id] = item;
						}
					}
				}
				dailyChallengeDifficultiesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (DailyChallengeDifficultyTemplate)obj;
		}

		/// <summary>
		/// Resolves difficulty ids position by position.
		/// </summary>
		public DailyChallengeDifficultyTemplate[] GetDailyChallengeDifficultiesList(string[] ids) {
			int num = ids.Length;
			DailyChallengeDifficultyTemplate[] array = new DailyChallengeDifficultyTemplate[num];
			while (--num >= 0) {
				array[num] = GetDailyChallengeDifficultyById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over GenericRewards (tag 56).
		/// </summary>
		private ArrayByIdCache genericRewardsById;

		/// <summary>
		/// Generic reward lookup by string id.
		/// </summary>
		public GenericRewardTemplate GetGenericRewardById(string id) {
			object obj;
			if (id != null) {
				if (genericRewardsById == null || !genericRewardsById.IsValidFor(GenericRewards)) {
					genericRewardsById = new ArrayByIdCache(GenericRewards, GenericRewards.Length);
					foreach (GenericRewardTemplate item in GenericRewards) {
						if (item != null) {
							genericRewardsById[item.id] = item;
						}
					}
				}
				genericRewardsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (GenericRewardTemplate)obj;
		}

		/// <summary>
		/// Resolves generic reward ids into a same-length array.
		/// </summary>
		public GenericRewardTemplate[] GetGenericRewardsList(string[] ids) {
			int num = ids.Length;
			GenericRewardTemplate[] array = new GenericRewardTemplate[num];
			while (--num >= 0) {
				array[num] = GetGenericRewardById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over RewardSets (tag 57).
		/// </summary>
		private ArrayByIdCache rewardSetsById;

		/// <summary>
		/// Reward set lookup by string id.
		/// </summary>
		public RewardSetTemplate GetRewardSetById(string id) {
			object obj;
			if (id != null) {
				if (rewardSetsById == null || !rewardSetsById.IsValidFor(RewardSets)) {
					rewardSetsById = new ArrayByIdCache(RewardSets, RewardSets.Length);
					foreach (RewardSetTemplate item in RewardSets) {
						if (item != null) {
							rewardSetsById[item.id] = item;
						}
					}
				}
				rewardSetsById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (RewardSetTemplate)obj;
		}

		/// <summary>
		/// Resolves reward set ids in order.
		/// </summary>
		public RewardSetTemplate[] GetRewardSetsList(string[] ids) {
			int num = ids.Length;
			RewardSetTemplate[] array = new RewardSetTemplate[num];
			while (--num >= 0) {
				array[num] = GetRewardSetById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over DailyChallengeTypes (tag 58), whose elements are DailyChallengeTypeStrings.
		/// </summary>
		private ArrayByIdCache dailyChallengeTypesById;

		/// <summary>
		/// Daily challenge type lookup by string id.
		/// </summary>
		public DailyChallengeTypeStrings GetDailyChallengeTypeById(string id) {
			object obj;
			if (id != null) {
				if (dailyChallengeTypesById == null || !dailyChallengeTypesById.IsValidFor(DailyChallengeTypes)) {
					dailyChallengeTypesById = new ArrayByIdCache(DailyChallengeTypes, DailyChallengeTypes.Length);
					foreach (DailyChallengeTypeStrings item in DailyChallengeTypes) {
						if (item != null) {
							dailyChallengeTypesById[item.id] = item;
						}
					}
				}
				dailyChallengeTypesById.TryGetValue(id, out obj);
			} else {
				obj = null;
			}
			return (DailyChallengeTypeStrings)obj;
		}

		/// <summary>
		/// Builds a parallel array of challenge type strings.
		/// </summary>
		public DailyChallengeTypeStrings[] GetDailyChallengeTypesList(string[] ids) {
			int num = ids.Length;
			DailyChallengeTypeStrings[] array = new DailyChallengeTypeStrings[num];
			while (--num >= 0) {
				array[num] = GetDailyChallengeTypeById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Index over MapNodes (tag 59), the last uint-keyed table.
		/// </summary>
		private ArrayByIdCache mapNodesById;

		/// <summary>
		/// Map node lookup by uint id; there is no null guard, so any call may build the index.
		/// </summary>
		public MapNodeTemplate GetMapNodeById(uint id) {
			if (mapNodesById == null || !mapNodesById.IsValidFor(MapNodes)) {
				mapNodesById = new ArrayByIdCache(MapNodes, MapNodes.Length);
				foreach (MapNodeTemplate item in MapNodes) {
					if (item != null) {
						mapNodesById[item.id] = item;
					}
				}
			}
			object obj;
			mapNodesById.TryGetValue(id, out obj);
			return (MapNodeTemplate)obj;
		}

		/// <summary>
		/// Resolves map node ids position by position.
		/// </summary>
		public MapNodeTemplate[] GetMapNodesList(uint[] ids) {
			int num = ids.Length;
			MapNodeTemplate[] array = new MapNodeTemplate[num];
			while (--num >= 0) {
				array[num] = GetMapNodeById(ids[num]);
			}
			return array;
		}

		/// <summary>
		/// Returns the same field that ReadKey sets from tag 1000 and SetVersion assigns.
		/// </summary>
		public override string GetVersion() {
			return version;
		}

		/// <summary>
		/// Storing null or an empty string here makes Write leave tag 1000 out of the output.
		/// </summary>
		public override void SetVersion(string ver) {
			version = ver;
		}

		/// <summary>
		/// Handles one incoming field per call, with its tag in _key. A known table tag replaces
		/// the whole array with what ReadObjects decodes rather than merging into it, so each later
		/// lookup passes the new array to IsValidFor. Because each call assigns only the field for
		/// its own tag, tables whose tags are absent from the input keep their current arrays.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
			// Tags 1 to 59 map onto the tables in the order the fields are declared, except 35 and
			// 47, which have no case.
			case 1:
				// ReadObjects is given the element type, and its result is cast to the matching
				// array type. A result of any other array type would make this cast throw
				// InvalidCastException.
				KartDatabase = (KartTemplate[])_input.ReadObjects(typeof(KartTemplate));
				break;
			case 2:
				TrackDatabase = (TrackTemplate[])_input.ReadObjects(typeof(TrackTemplate));
				break;
			case 3:
				HandlingDatabase = (HandlingTemplate[])_input.ReadObjects(typeof(HandlingTemplate));
				break;
			case 4:
				WeaponDatabase = (WeaponTemplate[])_input.ReadObjects(typeof(WeaponTemplate));
				break;
			case 5:
				WeaponBoxDatabase = (WeaponBoxTemplate[])_input.ReadObjects(typeof(WeaponBoxTemplate));
				break;
			case 6:
				BuffDatabase = (BuffTemplate[])_input.ReadObjects(typeof(BuffTemplate));
				break;
			case 7:
				CharacterDatabase = (CharacterTemplate[])_input.ReadObjects(typeof(CharacterTemplate));
				break;
			case 8:
				SpeedBoostDatabase = (SpeedBoostTemplate[])_input.ReadObjects(typeof(SpeedBoostTemplate));
				break;
			case 9:
				TrackEntityListDatabase = (TrackEntityListTemplate[])_input.ReadObjects(typeof(TrackEntityListTemplate));
				break;
			case 10:
				ResourceTypeDatabase = (ResourceTemplate[])_input.ReadObjects(typeof(ResourceTemplate));
				break;
			case 11:
				KartVFXDatabase = (KartVFXTemplate[])_input.ReadObjects(typeof(KartVFXTemplate));
				break;
			case 12:
				KartViewDatabase = (KartViewTemplate[])_input.ReadObjects(typeof(KartViewTemplate));
				break;
			case 13:
				TrackVFXDatabase = (TrackVFXTemplate[])_input.ReadObjects(typeof(TrackVFXTemplate));
				break;
			case 14:
				KartViewEventDatabase = (KartViewEventTemplate[])_input.ReadObjects(typeof(KartViewEventTemplate));
				break;
			case 15:
				WeightedWeaponDatabase = (WeightedWeaponTemplate[])_input.ReadObjects(typeof(WeightedWeaponTemplate));
				break;
			case 16:
				PlayerLevels = (PlayerLevel[])_input.ReadObjects(typeof(PlayerLevel));
				break;
			case 17:
				ArenaDatabase = (ArenaTemplate[])_input.ReadObjects(typeof(ArenaTemplate));
				break;
			case 18:
				ArenaRewardDatabase = (ArenaRaceRewardTemplate[])_input.ReadObjects(typeof(ArenaRaceRewardTemplate));
				break;
			case 19:
				KartUpgradePathGroup = (KartUpgradePathGroup[])_input.ReadObjects(typeof(KartUpgradePathGroup));
				break;
			case 20:
				KartUpgradePath = (KartUpgradePathTemplate[])_input.ReadObjects(typeof(KartUpgradePathTemplate));
				break;
			case 21:
				SurfaceEntity = (SurfaceEntityTemplate[])_input.ReadObjects(typeof(SurfaceEntityTemplate));
				break;
			case 22:
				DriftBoostSet = (DriftBoostSetTemplate[])_input.ReadObjects(typeof(DriftBoostSetTemplate));
				break;
			case 23:
				KartPassive = (KartPassiveTemplate[])_input.ReadObjects(typeof(KartPassiveTemplate));
				break;
			case 24:
				PassiveBehaviour = (PassiveBehaviourTemplate[])_input.ReadObjects(typeof(PassiveBehaviourTemplate));
				break;
			case 25:
				TrackPassive = (TrackPassiveTemplate[])_input.ReadObjects(typeof(TrackPassiveTemplate));
				break;
			case 26:
				Obstacle = (ObstacleTemplate[])_input.ReadObjects(typeof(ObstacleTemplate));
				break;
			case 27:
				AiGroup = (AiGroupTemplate[])_input.ReadObjects(typeof(AiGroupTemplate));
				break;
			case 28:
				AiAbility = (AiAbilityTemplate[])_input.ReadObjects(typeof(AiAbilityTemplate));
				break;
			case 29:
				SessionGoal = (SessionGoalTemplate[])_input.ReadObjects(typeof(SessionGoalTemplate));
				break;
			case 30:
				FeatureFlag = (FeatureFlagTemplate[])_input.ReadObjects(typeof(FeatureFlagTemplate));
				break;
			case 31:
				KartSkin = (KartSkinTemplate[])_input.ReadObjects(typeof(KartSkinTemplate));
				break;
			case 32:
				KartTint = (KartTintTemplate[])_input.ReadObjects(typeof(KartTintTemplate));
				break;
			case 33:
				GachaBox = (GachaBoxTemplate[])_input.ReadObjects(typeof(GachaBoxTemplate));
				break;
			case 34:
				GachaPrize = (GachaPrizeTemplate[])_input.ReadObjects(typeof(GachaPrizeTemplate));
				break;
			// The jump from 34 to 36 means tag 35 reaches the default branch.
			case 36:
				SmallJumpEntity = (SmallJumpEntityTemplate[])_input.ReadObjects(typeof(SmallJumpEntityTemplate));
				break;
			case 37:
				graphicsScaling = (GraphicsScalingModules[])_input.ReadObjects(typeof(GraphicsScalingModules));
				break;
			case 38:
				GarageLevelReward = (GarageLevelRewardTemplate[])_input.ReadObjects(typeof(GarageLevelRewardTemplate));
				break;
			case 39:
				ShopItems = (ShopItem[])_input.ReadObjects(typeof(ShopItem));
				break;
			case 40:
				TutorialTryptics = (TutorialTryptic[])_input.ReadObjects(typeof(TutorialTryptic));
				break;
			case 41:
				GachaBoxItemDisplays = (GachaBoxItemDisplay[])_input.ReadObjects(typeof(GachaBoxItemDisplay));
				break;
			case 42:
				HonorReward = (HonorRewardTemplate[])_input.ReadObjects(typeof(HonorRewardTemplate));
				break;
			case 43:
				LoadingTips = (LoadingTipTemplate[])_input.ReadObjects(typeof(LoadingTipTemplate));
				break;
			case 44:
				AiOpponent = (AiOpponentTemplate[])_input.ReadObjects(typeof(AiOpponentTemplate));
				break;
			case 45:
				GenericCharacterDialogs = (GenericCharacterDialogTemplate[])_input.ReadObjects(typeof(GenericCharacterDialogTemplate));
				break;
			case 46:
				DailyChallenges = (DailyChallengeTemplate[])_input.ReadObjects(typeof(DailyChallengeTemplate));
				break;
			// Tag 47 likewise has no case and reaches the default branch.
			case 48:
				DailyChallengeRequirements = (DailyChallengeRequirement[])_input.ReadObjects(typeof(DailyChallengeRequirement));
				break;
			case 49:
				RaceRewards = (RaceRewardsTemplate[])_input.ReadObjects(typeof(RaceRewardsTemplate));
				break;
			case 50:
				LanguageFlags = (LanguageFlag[])_input.ReadObjects(typeof(LanguageFlag));
				break;
			case 51:
				DailyChallengeRetryCost = (DailyChallengeRetryCost[])_input.ReadObjects(typeof(DailyChallengeRetryCost));
				break;
			case 52:
				LocalNotifications = (LocalNotificationConfig[])_input.ReadObjects(typeof(LocalNotificationConfig));
				break;
			case 53:
				SpecialErrorDialogs = (SpecialErrorDialogTemplate[])_input.ReadObjects(typeof(SpecialErrorDialogTemplate));
				break;
			case 54:
				StartLineBuffs = (StartLineBuffTemplate[])_input.ReadObjects(typeof(StartLineBuffTemplate));
				break;
			case 55:
				DailyChallengeDifficulties = (DailyChallengeDifficultyTemplate[])_input.ReadObjects(typeof(DailyChallengeDifficultyTemplate));
				break;
			case 56:
				GenericRewards = (GenericRewardTemplate[])_input.ReadObjects(typeof(GenericRewardTemplate));
				break;
			case 57:
				RewardSets = (RewardSetTemplate[])_input.ReadObjects(typeof(RewardSetTemplate));
				break;
			case 58:
				DailyChallengeTypes = (DailyChallengeTypeStrings[])_input.ReadObjects(typeof(DailyChallengeTypeStrings));
				break;
			case 59:
				MapNodes = (MapNodeTemplate[])_input.ReadObjects(typeof(MapNodeTemplate));
				break;
			// The version string and the Settings object use tags far above the table range.
			case 1000:
				version = _input.ReadString();
				break;
			case 1001:
				// Settings is read as a single object through ReadObject, not as an array like the
				// tables.
				Settings = (Settings)_input.ReadObject(typeof(Settings));
				break;
			// Any tag without a case, including 35 and 47, is handed to _input.Skip and assigns no
			// field.
			default:
				_input.Skip();
				break;
			}
		}

		/// <summary>
		/// Writes each non-null table under the tag ReadKey expects, in ascending tag order, so
		/// every field written here has a matching read case. A null table is left out entirely,
		/// but an empty array, the initial state, is still passed to the output.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			// The uint literal 1u is the same number that ReadKey's case 1 matches for
			// KartDatabase.
			if (KartDatabase != null) {
				_output.Write(1u, KartDatabase);
			}
			if (TrackDatabase != null) {
				_output.Write(2u, TrackDatabase);
			}
			if (HandlingDatabase != null) {
				_output.Write(3u, HandlingDatabase);
			}
			if (WeaponDatabase != null) {
				_output.Write(4u, WeaponDatabase);
			}
			if (WeaponBoxDatabase != null) {
				_output.Write(5u, WeaponBoxDatabase);
			}
			if (BuffDatabase != null) {
				_output.Write(6u, BuffDatabase);
			}
			if (CharacterDatabase != null) {
				_output.Write(7u, CharacterDatabase);
			}
			if (SpeedBoostDatabase != null) {
				_output.Write(8u, SpeedBoostDatabase);
			}
			if (TrackEntityListDatabase != null) {
				_output.Write(9u, TrackEntityListDatabase);
			}
			if (ResourceTypeDatabase != null) {
				_output.Write(10u, ResourceTypeDatabase);
			}
			if (KartVFXDatabase != null) {
				_output.Write(11u, KartVFXDatabase);
			}
			if (KartViewDatabase != null) {
				_output.Write(12u, KartViewDatabase);
			}
			if (TrackVFXDatabase != null) {
				_output.Write(13u, TrackVFXDatabase);
			}
			if (KartViewEventDatabase != null) {
				_output.Write(14u, KartViewEventDatabase);
			}
			if (WeightedWeaponDatabase != null) {
				_output.Write(15u, WeightedWeaponDatabase);
			}
			if (PlayerLevels != null) {
				_output.Write(16u, PlayerLevels);
			}
			if (ArenaDatabase != null) {
				_output.Write(17u, ArenaDatabase);
			}
			if (ArenaRewardDatabase != null) {
				_output.Write(18u, ArenaRewardDatabase);
			}
			if (KartUpgradePathGroup != null) {
				_output.Write(19u, KartUpgradePathGroup);
			}
			if (KartUpgradePath != null) {
				_output.Write(20u, KartUpgradePath);
			}
			if (SurfaceEntity != null) {
				_output.Write(21u, SurfaceEntity);
			}
			if (DriftBoostSet != null) {
				_output.Write(22u, DriftBoostSet);
			}
			if (KartPassive != null) {
				_output.Write(23u, KartPassive);
			}
			if (PassiveBehaviour != null) {
				_output.Write(24u, PassiveBehaviour);
			}
			if (TrackPassive != null) {
				_output.Write(25u, TrackPassive);
			}
			if (Obstacle != null) {
				_output.Write(26u, Obstacle);
			}
			if (AiGroup != null) {
				_output.Write(27u, AiGroup);
			}
			if (AiAbility != null) {
				_output.Write(28u, AiAbility);
			}
			if (SessionGoal != null) {
				_output.Write(29u, SessionGoal);
			}
			if (FeatureFlag != null) {
				_output.Write(30u, FeatureFlag);
			}
			if (KartSkin != null) {
				_output.Write(31u, KartSkin);
			}
			if (KartTint != null) {
				_output.Write(32u, KartTint);
			}
			if (GachaBox != null) {
				_output.Write(33u, GachaBox);
			}
			if (GachaPrize != null) {
				_output.Write(34u, GachaPrize);
			}
			// No field is written under tag 35, consistent with ReadKey.
			if (SmallJumpEntity != null) {
				_output.Write(36u, SmallJumpEntity);
			}
			if (graphicsScaling != null) {
				_output.Write(37u, graphicsScaling);
			}
			if (GarageLevelReward != null) {
				_output.Write(38u, GarageLevelReward);
			}
			if (ShopItems != null) {
				_output.Write(39u, ShopItems);
			}
			if (TutorialTryptics != null) {
				_output.Write(40u, TutorialTryptics);
			}
			if (GachaBoxItemDisplays != null) {
				_output.Write(41u, GachaBoxItemDisplays);
			}
			if (HonorReward != null) {
				_output.Write(42u, HonorReward);
			}
			if (LoadingTips != null) {
				_output.Write(43u, LoadingTips);
			}
			if (AiOpponent != null) {
				_output.Write(44u, AiOpponent);
			}
			if (GenericCharacterDialogs != null) {
				_output.Write(45u, GenericCharacterDialogs);
			}
			if (DailyChallenges != null) {
				_output.Write(46u, DailyChallenges);
			}
			// Tag 47 is skipped here as well.
			if (DailyChallengeRequirements != null) {
				_output.Write(48u, DailyChallengeRequirements);
			}
			if (RaceRewards != null) {
				_output.Write(49u, RaceRewards);
			}
			if (LanguageFlags != null) {
				_output.Write(50u, LanguageFlags);
			}
			if (DailyChallengeRetryCost != null) {
				_output.Write(51u, DailyChallengeRetryCost);
			}
			if (LocalNotifications != null) {
				_output.Write(52u, LocalNotifications);
			}
			if (SpecialErrorDialogs != null) {
				_output.Write(53u, SpecialErrorDialogs);
			}
			if (StartLineBuffs != null) {
				_output.Write(54u, StartLineBuffs);
			}
			if (DailyChallengeDifficulties != null) {
				_output.Write(55u, DailyChallengeDifficulties);
			}
			if (GenericRewards != null) {
				_output.Write(56u, GenericRewards);
			}
			if (RewardSets != null) {
				_output.Write(57u, RewardSets);
			}
			if (DailyChallengeTypes != null) {
				_output.Write(58u, DailyChallengeTypes);
			}
			if (MapNodes != null) {
				_output.Write(59u, MapNodes);
			}
			// A null or empty version is not written, so reading the output back leaves version at
			// whatever the reading instance already holds.
			if (!string.IsNullOrEmpty(version)) {
				_output.Write(1000u, version);
			}
			// Settings is the only value written with the extra true argument. It is written last,
			// under tag 1001.
			if (Settings != null) {
				_output.Write(1001u, Settings, true);
			}
		}
	}
}
