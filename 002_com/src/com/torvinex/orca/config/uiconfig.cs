/*
 * Holds the UI configuration record: asset ids for dialogs, menus and prefabs, a few HUD and
 * timing floats, and ids of tutorial tryptics, one arena and several generic character dialog
 * templates. Each reference is kept as a string id field, and that id is the only form that is
 * serialized. A JsonIgnore property beside it turns the id into an object: asset references ask
 * AssetsConfig on every read, while GameConfig templates are cached in a private field and looked
 * up again when _IsPropertyDirty says so. ReadKey fills fields from a keyed ProtoInput stream, and
 * Write emits them to ProtoOutput under the same numeric keys, leaving out empty ids and floats
 * equal to their defaults. Omitted values come back only from the field initializers, so each
 * default must agree across the initializer, its DefaultValue attribute and the comparison in
 * Write.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.orca.config {
    /// <summary>
    /// Configuration item derived from RakshaItem, which supplies GetDb, _IsPropertyDirty and the
    /// ReadKey/Write hooks overridden at the end. No member checks ids for validity. An id that
    /// matches nothing is handed unchanged to the lookup methods, and what they return in that case
    /// is decided there, not here.
    /// </summary>
    public class UiConfig : RakshaItem {
        // Private cache of properties that have reference relationships
        TutorialTryptic _trypticIntoArena2;
        /// <summary>
        /// Every cache field belongs to exactly one property below, is read or written only inside
        /// that property, and has a matching _id string field that holds the serialized value. The
        /// cache is never serialized; only the id survives a Write and ReadKey round trip.
        /// </summary>
        TutorialTryptic _trypticIntoArena2Spanners;
        /// <summary>
        /// The only ArenaTemplate reference in the class; unlike the tryptic caches, it is filled
        /// through GameConfig.GetArenaDatabaseById.
        /// </summary>
        ArenaTemplate _trypticIntoArena2Arena;
        TutorialTryptic _trypticSessionGoal;
        /// <summary>
        /// The ten GenericCharacterDialogTemplate caches, this one through _multiplayerUnavailable,
        /// all resolve through GameConfig.GetGenericCharacterDialogById, in contrast to the
        /// UnityAsset dialog properties, which resolve through AssetsConfig and keep no cache.
        /// </summary>
        GenericCharacterDialogTemplate _kartUpgradeReminderGenericDialog;
        GenericCharacterDialogTemplate _kartPurchaseReminderGenericDialog;
        GenericCharacterDialogTemplate _appOptionalUpgradeDialog;
        GenericCharacterDialogTemplate _appForcedUpgradeDialog;
        GenericCharacterDialogTemplate _appInMaintenanceDialog;
        GenericCharacterDialogTemplate _genericErrorDialog;
        GenericCharacterDialogTemplate _newCMSAvailableWhenStartingRace;
        GenericCharacterDialogTemplate _appQuitDialog;
        GenericCharacterDialogTemplate _roomAlreadyExists;
        GenericCharacterDialogTemplate _multiplayerUnavailable;

        /// <summary>
        /// Forwards to the base only. In C#, the field initializers below run before the base
        /// constructor, so every id is String.Empty and every float holds its default before any
        /// base code or ReadKey sees the object.
        /// </summary>
        public UiConfig() : base() 
        {
        }

        /// <summary>
        /// Same defaults as the parameterless constructor; the root is passed to RakshaItem
        /// unchanged and nothing in this class stores it.
        /// </summary>
        public UiConfig(RakshaRoot root) : base(root)
        {

        }

        /// <summary>
        /// Serialized under key 1. The DefaultValue of "" matches the initializer, and Write skips
        /// the key when the id is null or empty, so such an id reads back as String.Empty on a new
        /// instance.
        /// </summary>
        [DefaultValue("")]
        public string weaponTargetPrefab_id = String.Empty;

        /// <summary>
        /// Uncached: each read calls GetDb and GetAssetById again with the current id, so a change
        /// to weaponTargetPrefab_id shows up on the next read. There is no setter; assign the id
        /// field instead. Every UnityAsset property below follows this same pattern.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset weaponTargetPrefab
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(weaponTargetPrefab_id);
            }
        }

        /// <summary>
        /// Key 2. Write compares against 2.7f exactly, so the DefaultValue, this initializer and
        /// that comparison must all change together, or a value that Write omits would read back as
        /// a different number.
        /// </summary>
        [DefaultValue(2.7f)]
        public float HUDProgressLogBase = 2.7f;
        /// <summary>
        /// Key 3, default 200f. The same three-way agreement applies: a stored 200f is never
        /// written and comes back from the initializer.
        /// </summary>
        [DefaultValue(200f)]
        public float HUDProgressDistance = 200f;

        /// <summary>
        /// Prefab to properly display level up
        /// </summary>
        [DefaultValue("")]
        public string levelUpDialog_id = String.Empty;

        /// <summary>
        /// Prefab to properly display level up
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset levelUpDialog
        {
            get
            {
                // Looks up the asset anew on every access. Callers that read this in a loop pay
                // for one AssetsConfig lookup per read.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(levelUpDialog_id);
            }
        }
        /// <summary>
        /// Prefab to open generic dialog
        /// </summary>
        [DefaultValue("")]
        public string genericDialog_id = String.Empty;

        /// <summary>
        /// Prefab to open generic dialog
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset genericDialog
        {
            // Key 5. This is a UnityAsset resolved through AssetsConfig, distinct from
            // genericCharacterDialog (key 38), which is also an asset, and from the
            // GenericCharacterDialogTemplate properties, which come from GameConfig.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(genericDialog_id);
            }
        }

        /// <summary>
        /// Prefab to show kart upgrade disaply
        /// </summary>
        [DefaultValue("")]
        public string kartUpgradedDialog_id = String.Empty;

        /// <summary>
        /// Prefab to show kart upgrade disaply
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset kartUpgradedDialog
        {
            // Key 6. No field uses key 7, so ReadKey sends a key 7 entry to Skip and Write never
            // emits one; the next key in use is 8, just below.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(kartUpgradedDialog_id);
            }
        }

        /// <summary>
        /// Prefab to preview kart in loadout menu
        /// </summary>
        [DefaultValue("")]
        public string kartPreviewPrefab_id = String.Empty;

        /// <summary>
        /// Prefab to preview kart in loadout menu
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset kartPreviewPrefab
        {
            // Key 8. The kartPreviewTriggers array declared after this getter uses key 9 and,
            // unlike the ids, is written on every Write call.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(kartPreviewPrefab_id);
            }
        }

        /// <summary>
        /// triggers for kart upgrade preview
        /// </summary>
        // repeated string kartPreviewTriggers
        public string[] kartPreviewTriggers = new string[0];

        /// <summary>
        /// Prefab to convert resource
        /// </summary>
        [DefaultValue("")]
        public string convertResourceDialog_id = String.Empty;

        /// <summary>
        /// Prefab to convert resource
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset convertResourceDialog
        {
            // Key 10, the first of an unbroken run of string ids up to key 17.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(convertResourceDialog_id);
            }
        }

        /// <summary>
        /// Prefab to contain data for claiming session goals
        /// </summary>
        [DefaultValue("")]
        public string claimSessionGoalDialog_id = String.Empty;

        /// <summary>
        /// Prefab to contain data for claiming session goals
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset claimSessionGoalDialog
        {
            get
            {
                // Resolved the same way as the other asset getters; the result depends only on
                // claimSessionGoalDialog_id at the moment of the call.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(claimSessionGoalDialog_id);
            }
        }

        /// <summary>
        /// Prefab to claim session goal reward
        /// </summary>
        [DefaultValue("")]
        public string sessionGoalRewardDialog_id = String.Empty;

        /// <summary>
        /// Prefab to claim session goal reward
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset sessionGoalRewardDialog
        {
            // Key 12; looked up through AssetsConfig on every read, with no cache.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(sessionGoalRewardDialog_id);
            }
        }

        /// <summary>
        /// Prefab to skip session goal
        /// </summary>
        [DefaultValue("")]
        public string sessionGoalSkipPromptDialog_id = String.Empty;

        /// <summary>
        /// Prefab to skip session goal
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset sessionGoalSkipPromptDialog
        {
            // Key 13; sessionGoalPreRaceSkipPromptDialog at key 17 is a separate id, and the two
            // may point to different assets.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(sessionGoalSkipPromptDialog_id);
            }
        }

        /// <summary>
        /// Prefab to display kart upgrade before race
        /// </summary>
        [DefaultValue("")]
        public string kartUpgradePreRace_id = String.Empty;

        /// <summary>
        /// Prefab to display kart upgrade before race
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset kartUpgradePreRace
        {
            // Key 14; read-only, like every UnityAsset property here.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(kartUpgradePreRace_id);
            }
        }

        /// <summary>
        /// Prefab to display kart upgrade took place
        /// </summary>
        [DefaultValue("")]
        public string kartUpgradeStartedDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display kart upgrade took place
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset kartUpgradeStartedDialog
        {
            // Key 15.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(kartUpgradeStartedDialog_id);
            }
        }

        /// <summary>
        /// Prefab to confirm resource spending
        /// </summary>
        [DefaultValue("")]
        public string confirmResourceSpendDialog_id = String.Empty;

        /// <summary>
        /// Prefab to confirm resource spending
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset confirmResourceSpendDialog
        {
            // Key 16.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(confirmResourceSpendDialog_id);
            }
        }

        /// <summary>
        /// Prefab to skip session goal before race
        /// </summary>
        [DefaultValue("")]
        public string sessionGoalPreRaceSkipPromptDialog_id = String.Empty;

        /// <summary>
        /// Prefab to skip session goal before race
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset sessionGoalPreRaceSkipPromptDialog
        {
            // Key 17. No field uses key 18, so ReadKey skips it; tutorialArrow_id continues at 19.
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(sessionGoalPreRaceSkipPromptDialog_id);
            }
        }

        /// <summary>
        /// Prefab to display tutorial arrow
        /// </summary>
        [DefaultValue("")]
        public string tutorialArrow_id = String.Empty;

        /// <summary>
        /// Prefab to display tutorial arrow
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset tutorialArrow
        {
            get
            {
                // Key 19; resolved through AssetsConfig on each access.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(tutorialArrow_id);
            }
        }

        /// <summary>
        /// Key 20. This id and the property below carry no doc comment but follow the same
        /// id-plus-lookup pattern as the documented ones.
        /// </summary>
        [DefaultValue("")]
        public string gachaOpenDlg_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset gachaOpenDlg
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(gachaOpenDlg_id);
            }
        }

        /// <summary>
        /// Key 21.
        /// </summary>
        [DefaultValue("")]
        public string gachaRwdDlg_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset gachaRwdDlg
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(gachaRwdDlg_id);
            }
        }

        /// <summary>
        /// Prefab to display character info
        /// </summary>
        [DefaultValue("")]
        public string characterInfoDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display character info
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset characterInfoDialog
        {
            get
            {
                // Key 22.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(characterInfoDialog_id);
            }
        }

        /// <summary>
        /// Prefab to display kart info
        /// </summary>
        [DefaultValue("")]
        public string kartInfoDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display kart info
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset kartInfoDialog
        {
            get
            {
                // Key 23.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(kartInfoDialog_id);
            }
        }

        /// <summary>
        /// Prefab to display garage level info
        /// </summary>
        [DefaultValue("")]
        public string garageLevelDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display garage level info
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset garageLevelDialog
        {
            get
            {
                // Key 24.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(garageLevelDialog_id);
            }
        }

        /// <summary>
        /// Key 25.
        /// </summary>
        [DefaultValue("")]
        public string garageRwdDlg_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset garageRwdDlg
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(garageRwdDlg_id);
            }
        }

        /// <summary>
        /// Prefab to display info for all arenas
        /// </summary>
        [DefaultValue("")]
        public string allArenasInformationDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display info for all arenas
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset allArenasInformationDialog
        {
            get
            {
                // Key 26.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(allArenasInformationDialog_id);
            }
        }

        /// <summary>
        /// Key 27.
        /// </summary>
        [DefaultValue("")]
        public string honorRwdDlg_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset honorRwdDlg
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(honorRwdDlg_id);
            }
        }

        /// <summary>
        /// Prefab to display tutorial tryptics
        /// </summary>
        [DefaultValue("")]
        public string tutorialTrypticDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display tutorial tryptics
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset tutorialTrypticDialog
        {
            get
            {
                // Key 28. This is the asset used to display tryptics, not a TutorialTryptic
                // itself; the tryptic references at keys 34, 35 and 37 resolve through GameConfig
                // instead.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(tutorialTrypticDialog_id);
            }
        }

        /// <summary>
        /// Prefab to display setting menu
        /// </summary>
        [DefaultValue("")]
        public string settingsDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display setting menu
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset settingsDialog
        {
            get
            {
                // Key 29.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(settingsDialog_id);
            }
        }

        /// <summary>
        /// Loading tip align with load screen
        /// </summary>
        [DefaultValue("")]
        public string loadingTipPrefab_id = String.Empty;

        /// <summary>
        /// Loading tip align with load screen
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset loadingTipPrefab
        {
            get
            {
                // Key 30. The two floats that follow use keys 31 and 32; Write skips them when
                // they equal 3f and 0.25f exactly.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(loadingTipPrefab_id);
            }
        }

        /// <summary>
        /// Loadig tip time linger
        /// </summary>
        [DefaultValue(3.0f)]
        public float loadingTipDurationSeconds = 3.0f;

        /// <summary>
        /// Time it takes during the rooster animation to sort all the entrants
        /// </summary>
        [DefaultValue(0.25f)]
        public float roosterRefreshDurationSeconds = 0.25f;
        
        /// <summary>
        /// Prefab to display player records
        /// </summary>
        [DefaultValue("")]
        public string playerRecordsDialog_id = String.Empty;

        /// <summary>
        /// Prefab to display player records
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset playerRecordsDialog
        {
            get
            {
                // Key 33, the last plain asset id before the cached reference block that begins at
                // key 34.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(playerRecordsDialog_id);
            }
        }
        /// <summary>
        /// Key 34. This string is the stored form of the trypticIntoArena2 reference; the object
        /// itself lives only in the _trypticIntoArena2 cache.
        /// </summary>
        [DefaultValue("")]
        public string trypticIntoArena2_id = String.Empty;

        /// <summary>
        /// Post race tryptic after worker foundry
        /// </summary>
        [JsonIgnore]
        public TutorialTryptic trypticIntoArena2
        {
            // Returns the cached tryptic and goes to GameConfig only when _IsPropertyDirty reports
            // that the cache and the id disagree. ReadKey and direct assignments to
            // trypticIntoArena2_id change only the string, so this check is what lets the cache
            // catch up with them.
            get
            {
                if (_IsPropertyDirty(_trypticIntoArena2, trypticIntoArena2_id))
                {
                    // Replaces the cache with whatever GetTutorialTrypticById returns for the
                    // current id, so later reads reuse that object until the check reports a
                    // change again.
                    _trypticIntoArena2 = GetDb<com.torvinex.orca.config.GameConfig>().GetTutorialTrypticById(trypticIntoArena2_id);
                }
                return _trypticIntoArena2;
            }
            // Writes the id first and then the cache, keeping the pair consistent. A null value
            // stores "", which Write then omits, so after a round trip the id is String.Empty
            // again.
            set
            {
                trypticIntoArena2_id = value == null ? "" : value.id;
                // Sets the cache directly rather than leaving it to the getter, so the object just
                // assigned is the one returned next, without a GameConfig lookup.
                _trypticIntoArena2 = value;
            }
        }
        /// <summary>
        /// Key 35; same cached pattern as trypticIntoArena2, backed by _trypticIntoArena2Spanners.
        /// </summary>
        [DefaultValue("")]
        public string trypticIntoArena2Spanners_id = String.Empty;

        /// <summary>
        /// Post race tryptic after worker foundry through spanners
        /// </summary>
        [JsonIgnore]
        public TutorialTryptic trypticIntoArena2Spanners
        {
            get
            {
                // Uses the same lookup rule as the other cached getters: resolve only when
                // _IsPropertyDirty reports the cache out of step with
                // trypticIntoArena2Spanners_id.
                if (_IsPropertyDirty(_trypticIntoArena2Spanners, trypticIntoArena2Spanners_id))
                {
                    _trypticIntoArena2Spanners = GetDb<com.torvinex.orca.config.GameConfig>().GetTutorialTrypticById(trypticIntoArena2Spanners_id);
                }
                return _trypticIntoArena2Spanners;
            }
            set
            {
                // A null value yields an empty id, so Write leaves out key 35 entirely.
                trypticIntoArena2Spanners_id = value == null ? "" : value.id;
                _trypticIntoArena2Spanners = value;
            }
        }
        /// <summary>
        /// Key 36. This pair refers to an ArenaTemplate, not a tryptic, and resolves through
        /// GetArenaDatabaseById.
        /// </summary>
        [DefaultValue("")]
        public string trypticIntoArena2Arena_id = String.Empty;

        /// <summary>
        /// Post race tryptic counterpart to racing arena, but beyond tutorial race
        /// </summary>
        [JsonIgnore]
        public ArenaTemplate trypticIntoArena2Arena
        {
            get
            {
                // The cache is typed ArenaTemplate, so a maintainer changing the lookup must keep
                // it returning that type for this assignment to compile.
                if (_IsPropertyDirty(_trypticIntoArena2Arena, trypticIntoArena2Arena_id))
                {
                    _trypticIntoArena2Arena = GetDb<com.torvinex.orca.config.GameConfig>().GetArenaDatabaseById(trypticIntoArena2Arena_id);
                }
                return _trypticIntoArena2Arena;
            }
            set
            {
                // Stores value.id, the same id that GetArenaDatabaseById is later called with, so
                // the getter and the setter agree on what an id means.
                trypticIntoArena2Arena_id = value == null ? "" : value.id;
                _trypticIntoArena2Arena = value;
            }
        }
        /// <summary>
        /// Key 37, the last tryptic reference; same cached pattern through GetTutorialTrypticById.
        /// </summary>
        [DefaultValue("")]
        public string trypticSessionGoal_id = String.Empty;

        /// <summary>
        /// Pre race tryptic after first win
        /// </summary>
        [JsonIgnore]
        public TutorialTryptic trypticSessionGoal
        {
            get
            {
                if (_IsPropertyDirty(_trypticSessionGoal, trypticSessionGoal_id))
                {
                    // Called only when the dirty check fires; otherwise the getter returns
                    // _trypticSessionGoal unchanged.
                    _trypticSessionGoal = GetDb<com.torvinex.orca.config.GameConfig>().GetTutorialTrypticById(trypticSessionGoal_id);
                }
                return _trypticSessionGoal;
            }
            set
            {
                trypticSessionGoal_id = value == null ? "" : value.id;
                _trypticSessionGoal = value;
            }
        }
        /// <summary>
        /// Key 38. Although the name resembles the template properties, this resolves a UnityAsset
        /// through AssetsConfig, with no cache and no setter.
        /// </summary>
        [DefaultValue("")]
        public string genericCharacterDialog_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset genericCharacterDialog
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(genericCharacterDialog_id);
            }
        }
        /// <summary>
        /// Key 39, the first of the GenericCharacterDialogTemplate references. Its stored form is
        /// this id, and the resolved template goes to _kartUpgradeReminderGenericDialog.
        /// </summary>
        [DefaultValue("")]
        public string kartUpgradeReminderGenericDialog_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate kartUpgradeReminderGenericDialog
        {
            get
            {
                // Same lazy rule as the tryptic getters: the GameConfig lookup runs only when
                // _IsPropertyDirty reports a mismatch between the cache and the id.
                if (_IsPropertyDirty(_kartUpgradeReminderGenericDialog, kartUpgradeReminderGenericDialog_id))
                {
                    _kartUpgradeReminderGenericDialog = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(kartUpgradeReminderGenericDialog_id);
                }
                return _kartUpgradeReminderGenericDialog;
            }
            set
            {
                // Clearing the template with null turns the id into "", which Write then skips, so
                // key 39 is absent from the output.
                kartUpgradeReminderGenericDialog_id = value == null ? "" : value.id;
                _kartUpgradeReminderGenericDialog = value;
            }
        }
        /// <summary>
        /// Key 40; cached template through GetGenericCharacterDialogById.
        /// </summary>
        [DefaultValue("")]
        public string kartPurchaseReminderGenericDialog_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate kartPurchaseReminderGenericDialog
        {
            get
            {
                if (_IsPropertyDirty(_kartPurchaseReminderGenericDialog, kartPurchaseReminderGenericDialog_id))
                {
                    _kartPurchaseReminderGenericDialog = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(kartPurchaseReminderGenericDialog_id);
                }
                return _kartPurchaseReminderGenericDialog;
            }
            set
            {
                kartPurchaseReminderGenericDialog_id = value == null ? "" : value.id;
                _kartPurchaseReminderGenericDialog = value;
            }
        }
        /// <summary>
        /// Key 41. This and appForcedUpgradeDialog (key 42) are separate ids, so each template is
        /// configured and cached on its own.
        /// </summary>
        [DefaultValue("")]
        public string appOptionalUpgradeDialog_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate appOptionalUpgradeDialog
        {
            get
            {
                if (_IsPropertyDirty(_appOptionalUpgradeDialog, appOptionalUpgradeDialog_id))
                {
                    _appOptionalUpgradeDialog = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(appOptionalUpgradeDialog_id);
                }
                return _appOptionalUpgradeDialog;
            }
            set
            {
                appOptionalUpgradeDialog_id = value == null ? "" : value.id;
                _appOptionalUpgradeDialog = value;
            }
        }
        /// <summary>
        /// Key 42.
        /// </summary>
        [DefaultValue("")]
        public string appForcedUpgradeDialog_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate appForcedUpgradeDialog
        {
            get
            {
                if (_IsPropertyDirty(_appForcedUpgradeDialog, appForcedUpgradeDialog_id))
                {
                    // Refreshes _appForcedUpgradeDialog only after a mismatch; on other reads the
                    // earlier lookup result is returned.
                    _appForcedUpgradeDialog = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(appForcedUpgradeDialog_id);
                }
                return _appForcedUpgradeDialog;
            }
            set
            {
                appForcedUpgradeDialog_id = value == null ? "" : value.id;
                _appForcedUpgradeDialog = value;
            }
        }
        /// <summary>
        /// Key 43. This is a plain asset id inside the run of template references, so it has no
        /// cache and no setter.
        /// </summary>
        [DefaultValue("")]
        public string postTutorialNameDlg_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset postTutorialNameDlg
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(postTutorialNameDlg_id);
            }
        }
        /// <summary>
        /// Key 44.
        /// </summary>
        [DefaultValue("")]
        public string appInMaintenanceDialog_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate appInMaintenanceDialog
        {
            get
            {
                if (_IsPropertyDirty(_appInMaintenanceDialog, appInMaintenanceDialog_id))
                {
                    _appInMaintenanceDialog = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(appInMaintenanceDialog_id);
                }
                return _appInMaintenanceDialog;
            }
            set
            {
                appInMaintenanceDialog_id = value == null ? "" : value.id;
                _appInMaintenanceDialog = value;
            }
        }
        /// <summary>
        /// Key 45. Keys 46 and 47 belong to no field; ReadKey skips them, and the ids continue at
        /// 48.
        /// </summary>
        [DefaultValue("")]
        public string genericErrorDialog_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate genericErrorDialog
        {
            get
            {
                if (_IsPropertyDirty(_genericErrorDialog, genericErrorDialog_id))
                {
                    // Resolved through the same GameConfig method as every other dialog template
                    // property in this class.
                    _genericErrorDialog = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(genericErrorDialog_id);
                }
                return _genericErrorDialog;
            }
            set
            {
                genericErrorDialog_id = value == null ? "" : value.id;
                _genericErrorDialog = value;
            }
        }
        /// <summary>
        /// Key 48; resolved as a UnityAsset through AssetsConfig.
        /// </summary>
        [DefaultValue("")]
        public string tutorialLoadoutMenu_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset tutorialLoadoutMenu
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(tutorialLoadoutMenu_id);
            }
        }
        /// <summary>
        /// Key 49; cached template resolved through GameConfig.
        /// </summary>
        [DefaultValue("")]
        public string newCMSAvailableWhenStartingRace_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate newCMSAvailableWhenStartingRace
        {
            get
            {
                if (_IsPropertyDirty(_newCMSAvailableWhenStartingRace, newCMSAvailableWhenStartingRace_id))
                {
                    _newCMSAvailableWhenStartingRace = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(newCMSAvailableWhenStartingRace_id);
                }
                return _newCMSAvailableWhenStartingRace;
            }
            set
            {
                newCMSAvailableWhenStartingRace_id = value == null ? "" : value.id;
                _newCMSAvailableWhenStartingRace = value;
            }
        }
        /// <summary>
        /// Key 50.
        /// </summary>
        [DefaultValue("")]
        public string appQuitDialog_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate appQuitDialog
        {
            get
            {
                if (_IsPropertyDirty(_appQuitDialog, appQuitDialog_id))
                {
                    // Resolved again only when the dirty check reports that appQuitDialog_id has
                    // moved away from the cached template.
                    _appQuitDialog = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(appQuitDialog_id);
                }
                return _appQuitDialog;
            }
            set
            {
                appQuitDialog_id = value == null ? "" : value.id;
                _appQuitDialog = value;
            }
        }
        /// <summary>
        /// Key 51.
        /// </summary>
        [DefaultValue("")]
        public string roomAlreadyExists_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate roomAlreadyExists
        {
            get
            {
                if (_IsPropertyDirty(_roomAlreadyExists, roomAlreadyExists_id))
                {
                    _roomAlreadyExists = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(roomAlreadyExists_id);
                }
                return _roomAlreadyExists;
            }
            set
            {
                roomAlreadyExists_id = value == null ? "" : value.id;
                _roomAlreadyExists = value;
            }
        }
        /// <summary>
        /// Key 52. Keys 52 to 57 are all plain asset ids resolved through AssetsConfig.
        /// </summary>
        [DefaultValue("")]
        public string dailyChallengeDialog_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset dailyChallengeDialog
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(dailyChallengeDialog_id);
            }
        }
        /// <summary>
        /// Key 53.
        /// </summary>
        [DefaultValue("")]
        public string dailyChallengeLoadoutMenu_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset dailyChallengeLoadoutMenu
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(dailyChallengeLoadoutMenu_id);
            }
        }
        /// <summary>
        /// Key 54.
        /// </summary>
        [DefaultValue("")]
        public string mapMetaMenu_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset mapMetaMenu
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(mapMetaMenu_id);
            }
        }
        /// <summary>
        /// Key 55.
        /// </summary>
        [DefaultValue("")]
        public string mapNodeLoadoutMenu_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset mapNodeLoadoutMenu
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(mapNodeLoadoutMenu_id);
            }
        }
        /// <summary>
        /// Key 56.
        /// </summary>
        [DefaultValue("")]
        public string offlineLoadoutMenu_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset offlineLoadoutMenu
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(offlineLoadoutMenu_id);
            }
        }
        /// <summary>
        /// Key 57.
        /// </summary>
        [DefaultValue("")]
        public string genericRwdDlg_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset genericRwdDlg
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(genericRwdDlg_id);
            }
        }
        /// <summary>
        /// Key 58, the last cached template reference.
        /// </summary>
        [DefaultValue("")]
        public string multiplayerUnavailable_id = String.Empty;


        [JsonIgnore]
        public GenericCharacterDialogTemplate multiplayerUnavailable
        {
            get
            {
                if (_IsPropertyDirty(_multiplayerUnavailable, multiplayerUnavailable_id))
                {
                    _multiplayerUnavailable = GetDb<com.torvinex.orca.config.GameConfig>().GetGenericCharacterDialogById(multiplayerUnavailable_id);
                }
                return _multiplayerUnavailable;
            }
            set
            {
                // Same null handling as the other setters: null stores "", and Write then omits
                // key 58.
                multiplayerUnavailable_id = value == null ? "" : value.id;
                _multiplayerUnavailable = value;
            }
        }
        /// <summary>
        /// Key 59, the highest key that ReadKey and Write use.
        /// </summary>
        [DefaultValue("")]
        public string arenaLevelProgressDialog_id = String.Empty;

        [JsonIgnore]
        public com.torvinex.assets.UnityAsset arenaLevelProgressDialog
        {
            get
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(arenaLevelProgressDialog_id);
            }
        }

        /// <summary>
        /// Called once per key found in the input. Each case assigns one field with the reader that
        /// fits its type: ReadString for ids, ReadFloat for the four floats, ReadStrings for the
        /// trigger array. Only the field whose key appears is touched, so every field whose key is
        /// absent keeps the value it already had, which on a new instance is its initializer value.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // The case numbers must match those in Write. Changing a number on one side alone
            // means that field is written under one key and read back through Skip as unknown.
            switch (_key)
            {
                case 1: weaponTargetPrefab_id = _input.ReadString(); break;
                // Keys 2, 3, 31 and 32 are read as floats; every other case except 9 is a string.
                case 2: HUDProgressLogBase = _input.ReadFloat(); break;
                case 3: HUDProgressDistance = _input.ReadFloat(); break;
                case 4: levelUpDialog_id = _input.ReadString(); break;
                case 5: genericDialog_id = _input.ReadString(); break;
                case 6: kartUpgradedDialog_id = _input.ReadString(); break;
                case 8: kartPreviewPrefab_id = _input.ReadString(); break;
                // Replaces the whole array with what ReadStrings returns; nothing is appended to
                // the existing contents.
                case 9: kartPreviewTriggers = _input.ReadStrings(); break;
                case 10: convertResourceDialog_id = _input.ReadString(); break;
                case 11: claimSessionGoalDialog_id = _input.ReadString(); break;
                case 12: sessionGoalRewardDialog_id = _input.ReadString(); break;
                case 13: sessionGoalSkipPromptDialog_id = _input.ReadString(); break;
                case 14: kartUpgradePreRace_id = _input.ReadString(); break;
                case 15: kartUpgradeStartedDialog_id = _input.ReadString(); break;
                case 16: confirmResourceSpendDialog_id = _input.ReadString(); break;
                case 17: sessionGoalPreRaceSkipPromptDialog_id = _input.ReadString(); break;
                case 19: tutorialArrow_id = _input.ReadString(); break;
                case 20: gachaOpenDlg_id = _input.ReadString(); break;
                case 21: gachaRwdDlg_id = _input.ReadString(); break;
                case 22: characterInfoDialog_id = _input.ReadString(); break;
                case 23: kartInfoDialog_id = _input.ReadString(); break;
                case 24: garageLevelDialog_id = _input.ReadString(); break;
                case 25: garageRwdDlg_id = _input.ReadString(); break;
                case 26: allArenasInformationDialog_id = _input.ReadString(); break;
                case 27: honorRwdDlg_id = _input.ReadString(); break;
                case 28: tutorialTrypticDialog_id = _input.ReadString(); break;
                case 29: settingsDialog_id = _input.ReadString(); break;
                case 30: loadingTipPrefab_id = _input.ReadString(); break;
                case 31: loadingTipDurationSeconds = _input.ReadFloat(); break;
                case 32: roosterRefreshDurationSeconds = _input.ReadFloat(); break;
                case 33: playerRecordsDialog_id = _input.ReadString(); break;
                // Only the id string is assigned here; the _trypticIntoArena2 cache is left as it
                // was, and the getter's dirty check decides when to resolve it again. The same
                // holds for keys 35 to 37 and the template keys below.
                case 34: trypticIntoArena2_id = _input.ReadString(); break;
                case 35: trypticIntoArena2Spanners_id = _input.ReadString(); break;
                case 36: trypticIntoArena2Arena_id = _input.ReadString(); break;
                case 37: trypticSessionGoal_id = _input.ReadString(); break;
                case 38: genericCharacterDialog_id = _input.ReadString(); break;
                case 39: kartUpgradeReminderGenericDialog_id = _input.ReadString(); break;
                case 40: kartPurchaseReminderGenericDialog_id = _input.ReadString(); break;
                case 41: appOptionalUpgradeDialog_id = _input.ReadString(); break;
                case 42: appForcedUpgradeDialog_id = _input.ReadString(); break;
                case 43: postTutorialNameDlg_id = _input.ReadString(); break;
                case 44: appInMaintenanceDialog_id = _input.ReadString(); break;
                case 45: genericErrorDialog_id = _input.ReadString(); break;
                case 48: tutorialLoadoutMenu_id = _input.ReadString(); break;
                case 49: newCMSAvailableWhenStartingRace_id = _input.ReadString(); break;
                case 50: appQuitDialog_id = _input.ReadString(); break;
                case 51: roomAlreadyExists_id = _input.ReadString(); break;
                case 52: dailyChallengeDialog_id = _input.ReadString(); break;
                case 53: dailyChallengeLoadoutMenu_id = _input.ReadString(); break;
                case 54: mapMetaMenu_id = _input.ReadString(); break;
                case 55: mapNodeLoadoutMenu_id = _input.ReadString(); break;
                case 56: offlineLoadoutMenu_id = _input.ReadString(); break;
                case 57: genericRwdDlg_id = _input.ReadString(); break;
                case 58: multiplayerUnavailable_id = _input.ReadString(); break;
                case 59: arenaLevelProgressDialog_id = _input.ReadString(); break;
                // Covers keys this class does not use, including 7, 18, 46 and 47. Skip advances
                // past the value so the keys that follow are still read.
                default: _input.Skip(); break;
            }
        }

         /// <summary>
         /// Emits fields in ascending key order. Any string id that is null or empty is left out,
         /// and so is any float exactly equal to its default. Only kartPreviewTriggers is written
         /// without a check. A reader that starts from a new instance therefore gets back the same
         /// values, because omitted fields fall back to the initializers.
         /// </summary>
         public override void Write(ProtoOutput _output) {
             // String.IsNullOrEmpty treats null and "" alike, so a null id written here reads back
             // as String.Empty, not null.
             if (!String.IsNullOrEmpty(weaponTargetPrefab_id)) {
                 _output.Write((uint) 1, weaponTargetPrefab_id);
            }
             // Exact float comparison: 2.7f is omitted, while 2.7000001f differs and is written
             // under key 2.
             if (HUDProgressLogBase != 2.7f) {
                 _output.Write((uint) 2, HUDProgressLogBase);
            }
             if (HUDProgressDistance != 200f) {
                 _output.Write((uint) 3, HUDProgressDistance);
            }
             if (!String.IsNullOrEmpty(levelUpDialog_id)) {
                 _output.Write((uint) 4, levelUpDialog_id);
            }
             if (!String.IsNullOrEmpty(genericDialog_id)) {
                 _output.Write((uint) 5, genericDialog_id);
            }
             if (!String.IsNullOrEmpty(kartUpgradedDialog_id)) {
                 _output.Write((uint) 6, kartUpgradedDialog_id);
            }
             if (!String.IsNullOrEmpty(kartPreviewPrefab_id)) {
                 _output.Write((uint) 8, kartPreviewPrefab_id);
            }
            // Written with no check, unlike every other field; what an empty array produces in the
            // output depends on ProtoOutput.
            _output.Write((uint) 9, kartPreviewTriggers);
             if (!String.IsNullOrEmpty(convertResourceDialog_id)) {
                 _output.Write((uint) 10, convertResourceDialog_id);
            }
             if (!String.IsNullOrEmpty(claimSessionGoalDialog_id)) {
                 _output.Write((uint) 11, claimSessionGoalDialog_id);
            }
             if (!String.IsNullOrEmpty(sessionGoalRewardDialog_id)) {
                 _output.Write((uint) 12, sessionGoalRewardDialog_id);
            }
             if (!String.IsNullOrEmpty(sessionGoalSkipPromptDialog_id)) {
                 _output.Write((uint) 13, sessionGoalSkipPromptDialog_id);
            }
             if (!String.IsNullOrEmpty(kartUpgradePreRace_id)) {
                 _output.Write((uint) 14, kartUpgradePreRace_id);
            }
             if (!String.IsNullOrEmpty(kartUpgradeStartedDialog_id)) {
                 _output.Write((uint) 15, kartUpgradeStartedDialog_id);
            }
             if (!String.IsNullOrEmpty(confirmResourceSpendDialog_id)) {
                 _output.Write((uint) 16, confirmResourceSpendDialog_id);
            }
             if (!String.IsNullOrEmpty(sessionGoalPreRaceSkipPromptDialog_id)) {
                 _output.Write((uint) 17, sessionGoalPreRaceSkipPromptDialog_id);
            }
             if (!String.IsNullOrEmpty(tutorialArrow_id)) {
                 _output.Write((uint) 19, tutorialArrow_id);
            }
             if (!String.IsNullOrEmpty(gachaOpenDlg_id)) {
                 _output.Write((uint) 20, gachaOpenDlg_id);
            }
             if (!String.IsNullOrEmpty(gachaRwdDlg_id)) {
                 _output.Write((uint) 21, gachaRwdDlg_id);
            }
             if (!String.IsNullOrEmpty(characterInfoDialog_id)) {
                 _output.Write((uint) 22, characterInfoDialog_id);
            }
             if (!String.IsNullOrEmpty(kartInfoDialog_id)) {
                 _output.Write((uint) 23, kartInfoDialog_id);
            }
             if (!String.IsNullOrEmpty(garageLevelDialog_id)) {
                 _output.Write((uint) 24, garageLevelDialog_id);
            }
             if (!String.IsNullOrEmpty(garageRwdDlg_id)) {
                 _output.Write((uint) 25, garageRwdDlg_id);
            }
             if (!String.IsNullOrEmpty(allArenasInformationDialog_id)) {
                 _output.Write((uint) 26, allArenasInformationDialog_id);
            }
             if (!String.IsNullOrEmpty(honorRwdDlg_id)) {
                 _output.Write((uint) 27, honorRwdDlg_id);
            }
             if (!String.IsNullOrEmpty(tutorialTrypticDialog_id)) {
                 _output.Write((uint) 28, tutorialTrypticDialog_id);
            }
             if (!String.IsNullOrEmpty(settingsDialog_id)) {
                 _output.Write((uint) 29, settingsDialog_id);
            }
             if (!String.IsNullOrEmpty(loadingTipPrefab_id)) {
                 _output.Write((uint) 30, loadingTipPrefab_id);
            }
             // The literal 3f equals the initializer and DefaultValue value of 3.0f, so a duration
             // of exactly three seconds is left out.
             if (loadingTipDurationSeconds != 3f) {
                 _output.Write((uint) 31, loadingTipDurationSeconds);
            }
             // A stored 0.25f is omitted, so any non-default duration, such as 0.5f, is the only
             // case where key 32 appears.
             if (roosterRefreshDurationSeconds != 0.25f) {
                 _output.Write((uint) 32, roosterRefreshDurationSeconds);
            }
             if (!String.IsNullOrEmpty(playerRecordsDialog_id)) {
                 _output.Write((uint) 33, playerRecordsDialog_id);
            }
             // Writes the id field, not the cached object, so a reference assigned through a
             // property setter is saved only because that setter also updated the id.
             if (!String.IsNullOrEmpty(trypticIntoArena2_id)) {
                 _output.Write((uint) 34, trypticIntoArena2_id);
            }
             if (!String.IsNullOrEmpty(trypticIntoArena2Spanners_id)) {
                 _output.Write((uint) 35, trypticIntoArena2Spanners_id);
            }
             if (!String.IsNullOrEmpty(trypticIntoArena2Arena_id)) {
                 _output.Write((uint) 36, trypticIntoArena2Arena_id);
            }
             if (!String.IsNullOrEmpty(trypticSessionGoal_id)) {
                 _output.Write((uint) 37, trypticSessionGoal_id);
            }
             if (!String.IsNullOrEmpty(genericCharacterDialog_id)) {
                 _output.Write((uint) 38, genericCharacterDialog_id);
            }
             if (!String.IsNullOrEmpty(kartUpgradeReminderGenericDialog_id)) {
                 _output.Write((uint) 39, kartUpgradeReminderGenericDialog_id);
            }
             if (!String.IsNullOrEmpty(kartPurchaseReminderGenericDialog_id)) {
                 _output.Write((uint) 40, kartPurchaseReminderGenericDialog_id);
            }
             if (!String.IsNullOrEmpty(appOptionalUpgradeDialog_id)) {
                 _output.Write((uint) 41, appOptionalUpgradeDialog_id);
            }
             if (!String.IsNullOrEmpty(appForcedUpgradeDialog_id)) {
                 _output.Write((uint) 42, appForcedUpgradeDialog_id);
            }
             if (!String.IsNullOrEmpty(postTutorialNameDlg_id)) {
                 _output.Write((uint) 43, postTutorialNameDlg_id);
            }
             if (!String.IsNullOrEmpty(appInMaintenanceDialog_id)) {
                 _output.Write((uint) 44, appInMaintenanceDialog_id);
            }
             if (!String.IsNullOrEmpty(genericErrorDialog_id)) {
                 _output.Write((uint) 45, genericErrorDialog_id);
            }
             if (!String.IsNullOrEmpty(tutorialLoadoutMenu_id)) {
                 _output.Write((uint) 48, tutorialLoadoutMenu_id);
            }
             if (!String.IsNullOrEmpty(newCMSAvailableWhenStartingRace_id)) {
                 _output.Write((uint) 49, newCMSAvailableWhenStartingRace_id);
            }
             if (!String.IsNullOrEmpty(appQuitDialog_id)) {
                 _output.Write((uint) 50, appQuitDialog_id);
            }
             if (!String.IsNullOrEmpty(roomAlreadyExists_id)) {
                 _output.Write((uint) 51, roomAlreadyExists_id);
            }
             if (!String.IsNullOrEmpty(dailyChallengeDialog_id)) {
                 _output.Write((uint) 52, dailyChallengeDialog_id);
            }
             if (!String.IsNullOrEmpty(dailyChallengeLoadoutMenu_id)) {
                 _output.Write((uint) 53, dailyChallengeLoadoutMenu_id);
            }
             if (!String.IsNullOrEmpty(mapMetaMenu_id)) {
                 _output.Write((uint) 54, mapMetaMenu_id);
            }
             if (!String.IsNullOrEmpty(mapNodeLoadoutMenu_id)) {
                 _output.Write((uint) 55, mapNodeLoadoutMenu_id);
            }
             if (!String.IsNullOrEmpty(offlineLoadoutMenu_id)) {
                 _output.Write((uint) 56, offlineLoadoutMenu_id);
            }
             if (!String.IsNullOrEmpty(genericRwdDlg_id)) {
                 _output.Write((uint) 57, genericRwdDlg_id);
            }
             if (!String.IsNullOrEmpty(multiplayerUnavailable_id)) {
                 _output.Write((uint) 58, multiplayerUnavailable_id);
            }
             if (!String.IsNullOrEmpty(arenaLevelProgressDialog_id)) {
                 // The final key; adding a field means choosing an unused number, writing it here
                 // and adding the matching case in ReadKey.
                 _output.Write((uint) 59, arenaLevelProgressDialog_id);
            }
        }
    }
}
