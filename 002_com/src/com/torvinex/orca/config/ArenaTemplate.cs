/*
 * Holds one arena's configuration as flat id fields that are read from and written to a keyed
 * stream. Properties marked JsonIgnore turn those ids into objects from other config databases,
 * reached through GetDb. ReadKey is handed one key at a time and fills the matching field. Write
 * emits the same keys but leaves out strings that are null or empty and ints that are zero; id,
 * maxPlayers and the four arrays are written every time. Single references such as the rewards,
 * session goal and AI group keep a cached object that the getter re-resolves when _IsPropertyDirty
 * returns true, list references cache their first lookup while null, and asset and translation
 * properties look up on every read.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class ArenaTemplate : RakshaItem
    {
#region Properties
        /// <summary>
        /// Primary key for this arena. Write emits it under key 1 without the emptiness check the
        /// other strings get, so even an empty id is written.
        /// </summary>
        public string id = String.Empty;
        /// <summary>
        /// Each DefaultValue attribute here matches both the field's initializer and the value
        /// Write leaves out, so a field is omitted exactly when it still holds its DefaultValue.
        /// </summary>
        [DefaultValue("")]
        public string uiImage_id = String.Empty;
        [DefaultValue("")]
        public string name_id = String.Empty;
        [DefaultValue("")]
        public string description_id = String.Empty;
        /// <summary>
        /// p1Reward_id through p6Reward_id are stored under keys 6 to 11, and each one is resolved
        /// by the matching p1Reward to p6Reward property through
        /// GameConfig.GetArenaRewardDatabaseById.
        /// </summary>
        [DefaultValue("")]
        public string p1Reward_id = String.Empty;
        [DefaultValue("")]
        public string p2Reward_id = String.Empty;
        [DefaultValue("")]
        public string p3Reward_id = String.Empty;
        [DefaultValue("")]
        public string p4Reward_id = String.Empty;
        [DefaultValue("")]
        public string p5Reward_id = String.Empty;
        [DefaultValue("")]
        public string p6Reward_id = String.Empty;
        /// <summary>
        /// Starts as an empty array rather than null, so the unconditional Write(12, tracks_id)
        /// receives an array even on a fresh instance.
        /// </summary>
        public string[] tracks_id = new string[0];
        [DefaultValue("")]
        public string uiIcon_id = String.Empty;
        [DefaultValue("")]
        public string sessionGoal_id = String.Empty;
        /// <summary>
        /// Initialized to 4 but has no DefaultValue attribute, and Write emits it under key 15 even
        /// when it still holds 4.
        /// </summary>
        public int maxPlayers = 4;
        public string[] uiDisplayPhotos_id = new string[0];
        [DefaultValue(0)]
        public int honorLevelRequired = 0;
        [DefaultValue(0)]
        public int garageLevelRequired = 0;
        /// <summary>
        /// Shop item ids are uint rather than string, so this array is read with ReadUints and
        /// rebuilt in the setter with the two-type-argument _GetListIds.
        /// </summary>
        public uint[] shopItemsAvailable_id = new uint[0];
        [DefaultValue(0)]
        public int partyKartLevel = 0;
        public string[] initialPlayList_id = new string[0];
        [DefaultValue("")]
        public string aiGroup_id = String.Empty;
        /// <summary>
        /// Not cached: every get calls AssetsConfig.GetAssetById with the current uiImage_id, so a
        /// changed id shows up on the next read. JsonIgnore keeps this and the other resolved
        /// properties out of JSON, leaving only the id fields there.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset uiImage
        {
    	    get 
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(uiImage_id);
            }
        }
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation name
        {
    	    get 
            {
                return GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(name_id);
            }
        }
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation description
        {
    	    get 
            {
                return GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(description_id);
            }
        }
        /// <summary>
        /// Cache behind p1Reward, filled by the getter or the setter and never serialized itself.
        /// </summary>
        [JsonIgnore] private ArenaRaceRewardTemplate _p1Reward;
        [JsonIgnore]
        public ArenaRaceRewardTemplate p1Reward
        {
    	    get 
            {
                // The reward is looked up again only when _IsPropertyDirty returns true for the
                // cached object and the current id; otherwise the cached object is returned as is.
                if (_IsPropertyDirty(_p1Reward, p1Reward_id))
                    _p1Reward = GetDb<GameConfig>().GetArenaRewardDatabaseById(p1Reward_id);
                return _p1Reward;
            }
    	    set 
            {
    	    	// A null value clears the id to String.Empty, so Write then omits key 6. A
    	    	// non-null value copies its id, so the id and the cache name the same reward.
    	    	p1Reward_id = value == null ? String.Empty : value.id;
                _p1Reward = value;
            }
        }
        /// <summary>
        /// p2Reward through p6Reward repeat p1Reward's getter and setter, each bound to its own id
        /// field and to keys 7 to 11 in turn.
        /// </summary>
        [JsonIgnore] private ArenaRaceRewardTemplate _p2Reward;
        [JsonIgnore]
        public ArenaRaceRewardTemplate p2Reward
        {
    	    get 
            {
                if (_IsPropertyDirty(_p2Reward, p2Reward_id))
                    _p2Reward = GetDb<GameConfig>().GetArenaRewardDatabaseById(p2Reward_id);
                return _p2Reward;
            }
    	    set 
            {
    	    	p2Reward_id = value == null ? String.Empty : value.id;
                _p2Reward = value;
            }
        }
        [JsonIgnore] private ArenaRaceRewardTemplate _p3Reward;
        [JsonIgnore]
        public ArenaRaceRewardTemplate p3Reward
        {
    	    get 
            {
                if (_IsPropertyDirty(_p3Reward, p3Reward_id))
                    _p3Reward = GetDb<GameConfig>().GetArenaRewardDatabaseById(p3Reward_id);
                return _p3Reward;
            }
    	    set 
            {
    	    	p3Reward_id = value == null ? String.Empty : value.id;
                _p3Reward = value;
            }
        }
        [JsonIgnore] private ArenaRaceRewardTemplate _p4Reward;
        [JsonIgnore]
        public ArenaRaceRewardTemplate p4Reward
        {
    	    get 
            {
                if (_IsPropertyDirty(_p4Reward, p4Reward_id))
                    _p4Reward = GetDb<GameConfig>().GetArenaRewardDatabaseById(p4Reward_id);
                return _p4Reward;
            }
    	    set 
            {
    	    	p4Reward_id = value == null ? String.Empty : value.id;
                _p4Reward = value;
            }
        }
        [JsonIgnore] private ArenaRaceRewardTemplate _p5Reward;
        [JsonIgnore]
        public ArenaRaceRewardTemplate p5Reward
        {
    	    get 
            {
                if (_IsPropertyDirty(_p5Reward, p5Reward_id))
                    _p5Reward = GetDb<GameConfig>().GetArenaRewardDatabaseById(p5Reward_id);
                return _p5Reward;
            }
    	    set 
            {
    	    	p5Reward_id = value == null ? String.Empty : value.id;
                _p5Reward = value;
            }
        }
        [JsonIgnore] private ArenaRaceRewardTemplate _p6Reward;
        [JsonIgnore]
        public ArenaRaceRewardTemplate p6Reward
        {
    	    get 
            {
                if (_IsPropertyDirty(_p6Reward, p6Reward_id))
                    _p6Reward = GetDb<GameConfig>().GetArenaRewardDatabaseById(p6Reward_id);
                return _p6Reward;
            }
    	    set 
            {
    	    	p6Reward_id = value == null ? String.Empty : value.id;
                _p6Reward = value;
            }
        }
        /// <summary>
        /// Cache for tracks. Unlike the single references it is checked only for null, so once
        /// filled it stays the same array even if tracks_id is later assigned directly.
        /// </summary>
        [JsonIgnore] private TrackTemplate[] _tracks;
        [JsonIgnore]
        public TrackTemplate[] tracks
        {
    	    get 
            {
                // GetTrackDatabaseList runs only while the cache is null. Assigning through the
                // setter replaces the cache and tracks_id together.
                if (_tracks == null)
                    _tracks = GetDb<GameConfig>().GetTrackDatabaseList(tracks_id);
                return _tracks;
            }
    	    set 
            {
    	    	// _GetListIds maps each track to its id to rebuild tracks_id from the new array,
    	    	// which keeps key 12 in step with the objects.
    	    	tracks_id = _GetListIds<TrackTemplate>(value, (o) => o.id);
                _tracks = value;
            }
        }
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset uiIcon
        {
    	    get 
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(uiIcon_id);
            }
        }
        [JsonIgnore] private SessionGoalTemplate _sessionGoal;
        [JsonIgnore]
        public SessionGoalTemplate sessionGoal
        {
    	    get 
            {
                // Same dirty-check pattern as the rewards, resolving through
                // GameConfig.GetSessionGoalById.
                if (_IsPropertyDirty(_sessionGoal, sessionGoal_id))
                    _sessionGoal = GetDb<GameConfig>().GetSessionGoalById(sessionGoal_id);
                return _sessionGoal;
            }
    	    set 
            {
    	    	sessionGoal_id = value == null ? String.Empty : value.id;
                _sessionGoal = value;
            }
        }
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset[] uiDisplayPhotos
        {
    	    get 
            {
                // Resolved on every read through AssetsConfig.GetAssetsList. It has no setter, so
                // it changes only when uiDisplayPhotos_id is edited.
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetsList(uiDisplayPhotos_id);
            }
        }
        [JsonIgnore] private ShopItem[] _shopItemsAvailable;
        [JsonIgnore]
        public ShopItem[] shopItemsAvailable
        {
    	    get 
            {
                // Like tracks, this list is looked up once while the cache is null and is
                // afterwards replaced only by the setter.
                if (_shopItemsAvailable == null)
                    _shopItemsAvailable = GetDb<GameConfig>().GetShopItemsList(shopItemsAvailable_id);
                return _shopItemsAvailable;
            }
    	    set 
            {
    	    	shopItemsAvailable_id = _GetListIds<ShopItem, uint>(value, (o) => o.id);
                _shopItemsAvailable = value;
            }
        }
        [JsonIgnore] private TrackTemplate[] _initialPlayList;
        [JsonIgnore]
        public TrackTemplate[] initialPlayList
        {
    	    get 
            {
                // Uses the same track database as tracks, but reads from its own id array stored
                // under key 21.
                if (_initialPlayList == null)
                    _initialPlayList = GetDb<GameConfig>().GetTrackDatabaseList(initialPlayList_id);
                return _initialPlayList;
            }
    	    set 
            {
    	    	initialPlayList_id = _GetListIds<TrackTemplate>(value, (o) => o.id);
                _initialPlayList = value;
            }
        }
        [JsonIgnore] private AiGroupTemplate _aiGroup;
        [JsonIgnore]
        public AiGroupTemplate aiGroup
        {
    	    get 
            {
                // Same dirty-check pattern as the rewards, resolving through
                // GameConfig.GetAiGroupById.
                if (_IsPropertyDirty(_aiGroup, aiGroup_id))
                    _aiGroup = GetDb<GameConfig>().GetAiGroupById(aiGroup_id);
                return _aiGroup;
            }
    	    set 
            {
    	    	aiGroup_id = value == null ? String.Empty : value.id;
                _aiGroup = value;
            }
        }
#endregion

#region Constructors
        public ArenaTemplate() : base() { }
        public ArenaTemplate(RakshaRoot root) : base(root) { }
#endregion

#region IO
        /// <summary>
        /// Called with one key and its input at a time. Each case reads the value type that Write
        /// used for that key, for example ReadInt for key 15 and ReadUints for key 19. Keys with no
        /// case, including 2 and anything above 22, go to _input.Skip().
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 3:
                    uiImage_id = _input.ReadString();
                    break;
                case 4:
                    name_id = _input.ReadString();
                    break;
                case 5:
                    description_id = _input.ReadString();
                    break;
                case 6:
                    p1Reward_id = _input.ReadString();
                    break;
                case 7:
                    p2Reward_id = _input.ReadString();
                    break;
                case 8:
                    p3Reward_id = _input.ReadString();
                    break;
                case 9:
                    p4Reward_id = _input.ReadString();
                    break;
                case 10:
                    p5Reward_id = _input.ReadString();
                    break;
                case 11:
                    p6Reward_id = _input.ReadString();
                    break;
                case 12:
                    // Replaces the whole array rather than appending to it, and does not clear
                    // _tracks, so a track list cached before this read stays in place.
                    tracks_id = _input.ReadStrings();
                    break;
                case 13:
                    uiIcon_id = _input.ReadString();
                    break;
                case 14:
                    sessionGoal_id = _input.ReadString();
                    break;
                case 15:
                    maxPlayers = _input.ReadInt();
                    break;
                case 16:
                    uiDisplayPhotos_id = _input.ReadStrings();
                    break;
                case 17:
                    honorLevelRequired = _input.ReadInt();
                    break;
                case 18:
                    garageLevelRequired = _input.ReadInt();
                    break;
                case 19:
                    shopItemsAvailable_id = _input.ReadUints();
                    break;
                case 20:
                    partyKartLevel = _input.ReadInt();
                    break;
                case 21:
                    initialPlayList_id = _input.ReadStrings();
                    break;
                case 22:
                    aiGroup_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Fields go out in ascending key order. A field left out by a check reads back as its
        /// initializer only if the reader starts from a fresh object; for example,
        /// honorLevelRequired at 0 emits nothing for key 17.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            if (!String.IsNullOrEmpty(uiImage_id))
            {
                _output.Write(3, uiImage_id);
            }
            if (!String.IsNullOrEmpty(name_id))
            {
                _output.Write(4, name_id);
            }
            if (!String.IsNullOrEmpty(description_id))
            {
                _output.Write(5, description_id);
            }
            if (!String.IsNullOrEmpty(p1Reward_id))
            {
                _output.Write(6, p1Reward_id);
            }
            if (!String.IsNullOrEmpty(p2Reward_id))
            {
                _output.Write(7, p2Reward_id);
            }
            if (!String.IsNullOrEmpty(p3Reward_id))
            {
                _output.Write(8, p3Reward_id);
            }
            if (!String.IsNullOrEmpty(p4Reward_id))
            {
                _output.Write(9, p4Reward_id);
            }
            if (!String.IsNullOrEmpty(p5Reward_id))
            {
                _output.Write(10, p5Reward_id);
            }
            if (!String.IsNullOrEmpty(p6Reward_id))
            {
                _output.Write(11, p6Reward_id);
            }
            // Arrays are passed to Write with no emptiness test, unlike the strings around them.
            _output.Write(12, tracks_id);
            if (!String.IsNullOrEmpty(uiIcon_id))
            {
                _output.Write(13, uiIcon_id);
            }
            if (!String.IsNullOrEmpty(sessionGoal_id))
            {
                _output.Write(14, sessionGoal_id);
            }
            _output.Write(15, maxPlayers);
            _output.Write(16, uiDisplayPhotos_id);
            // Both level fields and partyKartLevel are skipped at 0, matching their
            // DefaultValue(0).
            if (honorLevelRequired != 0)
            {
                _output.Write(17, honorLevelRequired);
            }
            if (garageLevelRequired != 0)
            {
                _output.Write(18, garageLevelRequired);
            }
            _output.Write(19, shopItemsAvailable_id);
            if (partyKartLevel != 0)
            {
                _output.Write(20, partyKartLevel);
            }
            _output.Write(21, initialPlayList_id);
            if (!String.IsNullOrEmpty(aiGroup_id))
            {
                _output.Write(22, aiGroup_id);
            }
        }
#endregion
    }
}
