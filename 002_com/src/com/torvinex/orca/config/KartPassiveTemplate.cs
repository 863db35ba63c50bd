/*
 * Holds one kart passive's configuration as string ids and turns them on demand into assets,
 * translations, passive behaviours and a drift boost set. Only the *_id fields carry stored data:
 * ReadKey fills them from numbered keys of a ProtoInput, Write emits them under the same numbers,
 * and the JsonIgnore properties derive everything else through GetDb lookups. Behaviour and drift
 * boost references are cached in private fields and reloaded when _IsPropertyDirty reports a
 * change, while asset and translation properties look up afresh on every read. The key numbers
 * used by ReadKey and Write must stay matched for stored data to round-trip.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using assets = com.torvinex.assets;
    using sharedlang = com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartPassiveTemplate Raksha storage model</summary> 
    public class KartPassiveTemplate : RakshaItem {
        /// <summary>
        /// Written under key 1 on every Write, even when empty, unlike the other fields here, which
        /// are omitted when empty.
        /// </summary>
        public string id = string.Empty;

        /// <summary>
        /// Each *_id field starts as the empty string and keeps it when its key is absent from the
        /// input, which matches Write leaving empty ids out; the DefaultValue attribute records the
        /// same empty default as metadata.
        /// </summary>
        [DefaultValue("")]
        public string uiImage_id = string.Empty;

        [DefaultValue("")]
        public string passiveName_id = string.Empty;

        /// <summary>
        /// Resolved by onTrackBehaviour; assigning that property rewrites this id, so the id and
        /// the cached object change together.
        /// </summary>
        [DefaultValue("")]
        public string onTrackBehaviour_id = string.Empty;

        [DefaultValue("")]
        public string offTrackBehaviour_id = string.Empty;

        [DefaultValue("")]
        public string waterBehaviour_id = string.Empty;

        [DefaultValue("")]
        public string waterVfx_id = string.Empty;

        [DefaultValue("")]
        public string waterText_id = string.Empty;

        [DefaultValue("")]
        public string dirtBehaviour_id = string.Empty;

        [DefaultValue("")]
        public string dirtVfx_id = string.Empty;

        [DefaultValue("")]
        public string dirtText_id = string.Empty;

        /// <summary>
        /// Resolved through GetDriftBoostSetById, not the passive behaviour lookup used by the
        /// other behaviour ids.
        /// </summary>
        [DefaultValue("")]
        public string driftBoostSet_id = string.Empty;

        [DefaultValue("")]
        public string boostPadBehaviour_id = string.Empty;

        [DefaultValue("")]
        public string jumpBehaviour_id = string.Empty;

        [DefaultValue("")]
        public string jumpText_id = string.Empty;

        [DefaultValue("")]
        public string jumpVfx_id = string.Empty;

        [DefaultValue("")]
        public string tooltip_id = string.Empty;

        public KartPassiveTemplate()
            : base() { }

        public KartPassiveTemplate(RakshaRoot root)
            : base(root) { }

        /// <summary>
        /// Asset and translation properties like this one keep no cache and have no setter: each
        /// read calls the config lookup again with the current id, so a changed uiImage_id shows on
        /// the next read.
        /// </summary>
        [JsonIgnore]
        public assets::UnityAsset uiImage {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.uiImage_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation passiveName {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.passiveName_id);
            }
        }

        /// <summary>PassiveBehaviour which is always on when kart is on track</summary> 
        private PassiveBehaviourTemplate _onTrackBehaviour;
        /// <summary>
        /// Cached lookup: the private field is refreshed from GameConfig only when
        /// _IsPropertyDirty, given the cached object and the current id, returns true; otherwise
        /// the held object is returned with no database call.
        /// </summary>
        [JsonIgnore]
        public PassiveBehaviourTemplate onTrackBehaviour {
            get {
                if (this._IsPropertyDirty(this._onTrackBehaviour, this.onTrackBehaviour_id)) {
                    this._onTrackBehaviour = this.GetDb<GameConfig>().GetPassiveBehaviourById(this.onTrackBehaviour_id);
                }
                return this._onTrackBehaviour;
            }
            set {
                // A null value clears the id to the empty string, which Write then omits; a
                // non-null value stores its id so the next Write persists the link, and the cache
                // is set directly so the getter can return it without a lookup.
                this.onTrackBehaviour_id = (value == null ? string.Empty : value.id);
                this._onTrackBehaviour = value;
            }
        }

        /// <summary>PassiveBehaviour which is always on when kart is off track</summary> 
        private PassiveBehaviourTemplate _offTrackBehaviour;
        [JsonIgnore]
        public PassiveBehaviourTemplate offTrackBehaviour {
            get {
                if (this._IsPropertyDirty(this._offTrackBehaviour, this.offTrackBehaviour_id)) {
                    this._offTrackBehaviour = this.GetDb<GameConfig>().GetPassiveBehaviourById(this.offTrackBehaviour_id);
                }
                return this._offTrackBehaviour;
            }
            set {
                this.offTrackBehaviour_id = (value == null ? string.Empty : value.id);
                this._offTrackBehaviour = value;
            }
        }

        /// <summary>PassiveBehaviour applied to the kart upon entering water</summary> 
        private PassiveBehaviourTemplate _waterBehaviour;
        /// <summary>
        /// Uses the same cache-and-id pattern as onTrackBehaviour, backed by waterBehaviour_id.
        /// </summary>
        [JsonIgnore]
        public PassiveBehaviourTemplate waterBehaviour {
            get {
                if (this._IsPropertyDirty(this._waterBehaviour, this.waterBehaviour_id)) {
                    this._waterBehaviour = this.GetDb<GameConfig>().GetPassiveBehaviourById(this.waterBehaviour_id);
                }
                return this._waterBehaviour;
            }
            set {
                this.waterBehaviour_id = (value == null ? string.Empty : value.id);
                this._waterBehaviour = value;
            }
        }

        /// <summary>
        /// Water effect, text and behaviour are held as three separate ids, so any of them can be
        /// set or left empty on its own.
        /// </summary>
        [JsonIgnore]
        public assets::UnityAsset waterVfx {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.waterVfx_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation waterText {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.waterText_id);
            }
        }

        /// <summary>PassiveBehaviour applied to the kart upon entering dirt</summary> 
        private PassiveBehaviourTemplate _dirtBehaviour;
        /// <summary>
        /// Same cache-and-id pattern as the other behaviour properties, backed by dirtBehaviour_id.
        /// </summary>
        [JsonIgnore]
        public PassiveBehaviourTemplate dirtBehaviour {
            get {
                if (this._IsPropertyDirty(this._dirtBehaviour, this.dirtBehaviour_id)) {
                    this._dirtBehaviour = this.GetDb<GameConfig>().GetPassiveBehaviourById(this.dirtBehaviour_id);
                }
                return this._dirtBehaviour;
            }
            set {
                this.dirtBehaviour_id = (value == null ? string.Empty : value.id);
                this._dirtBehaviour = value;
            }
        }

        [JsonIgnore]
        public assets::UnityAsset dirtVfx {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.dirtVfx_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation dirtText {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.dirtText_id);
            }
        }

        /// <summary>Drift boosts</summary> 
        private DriftBoostSetTemplate _driftBoostSet;
        /// <summary>
        /// Same cache-and-id pattern, but typed as a DriftBoostSetTemplate and fetched with
        /// GetDriftBoostSetById.
        /// </summary>
        [JsonIgnore]
        public DriftBoostSetTemplate driftBoostSet {
            get {
                if (this._IsPropertyDirty(this._driftBoostSet, this.driftBoostSet_id)) {
                    this._driftBoostSet = this.GetDb<GameConfig>().GetDriftBoostSetById(this.driftBoostSet_id);
                }
                return this._driftBoostSet;
            }
            set {
                this.driftBoostSet_id = (value == null ? string.Empty : value.id);
                this._driftBoostSet = value;
            }
        }

        /// <summary>Behaviour applied when using a boostpad</summary> 
        private PassiveBehaviourTemplate _boostPadBehaviour;
        /// <summary>
        /// Backed by boostPadBehaviour_id and resolved through the same passive behaviour lookup as
        /// the track, water and dirt behaviours.
        /// </summary>
        [JsonIgnore]
        public PassiveBehaviourTemplate boostPadBehaviour {
            get {
                if (this._IsPropertyDirty(this._boostPadBehaviour, this.boostPadBehaviour_id)) {
                    this._boostPadBehaviour = this.GetDb<GameConfig>().GetPassiveBehaviourById(this.boostPadBehaviour_id);
                }
                return this._boostPadBehaviour;
            }
            set {
                this.boostPadBehaviour_id = (value == null ? string.Empty : value.id);
                this._boostPadBehaviour = value;
            }
        }

        /// <summary>PassiveBehaviour applied when a kart jumps</summary> 
        private PassiveBehaviourTemplate _jumpBehaviour;
        /// <summary>
        /// Backed by jumpBehaviour_id; jumpText and jumpVfx below are looked up independently of
        /// it.
        /// </summary>
        [JsonIgnore]
        public PassiveBehaviourTemplate jumpBehaviour {
            get {
                if (this._IsPropertyDirty(this._jumpBehaviour, this.jumpBehaviour_id)) {
                    this._jumpBehaviour = this.GetDb<GameConfig>().GetPassiveBehaviourById(this.jumpBehaviour_id);
                }
                return this._jumpBehaviour;
            }
            set {
                this.jumpBehaviour_id = (value == null ? string.Empty : value.id);
                this._jumpBehaviour = value;
            }
        }

        [JsonIgnore]
        public sharedlang::Translation jumpText {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.jumpText_id);
            }
        }

        [JsonIgnore]
        public assets::UnityAsset jumpVfx {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.jumpVfx_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation tooltip {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.tooltip_id);
            }
        }

        /// <summary>
        /// Each call handles one key; a known key overwrites one field, so a key repeated in the
        /// input leaves the last value read.
        /// </summary>
        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    // Only raw ids are stored here and cached objects such as _onTrackBehaviour
                    // are left untouched, so the getters rely on _IsPropertyDirty to notice an id
                    // that changed after an earlier read.
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.uiImage_id = _input.ReadString();
                    break;
                case 3:
                    this.passiveName_id = _input.ReadString();
                    break;
                case 4:
                    this.onTrackBehaviour_id = _input.ReadString();
                    break;
                case 5:
                    this.offTrackBehaviour_id = _input.ReadString();
                    break;
                case 6:
                    this.waterBehaviour_id = _input.ReadString();
                    break;
                case 7:
                    this.waterVfx_id = _input.ReadString();
                    break;
                case 8:
                    this.waterText_id = _input.ReadString();
                    break;
                case 9:
                    this.dirtBehaviour_id = _input.ReadString();
                    break;
                case 10:
                    this.dirtVfx_id = _input.ReadString();
                    break;
                case 11:
                    this.dirtText_id = _input.ReadString();
                    break;
                case 12:
                    this.driftBoostSet_id = _input.ReadString();
                    break;
                case 13:
                    this.boostPadBehaviour_id = _input.ReadString();
                    break;
                case 14:
                    this.jumpBehaviour_id = _input.ReadString();
                    break;
                case 15:
                    this.jumpText_id = _input.ReadString();
                    break;
                case 16:
                    this.jumpVfx_id = _input.ReadString();
                    break;
                case 17:
                    this.tooltip_id = _input.ReadString();
                    break;
                // Keys outside 1 to 17 are passed to Skip instead of being read into a field.
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Writes key 1 unconditionally and every other id only when non-empty; on reading, an
        /// absent key leaves the field at its empty initializer, giving back the same value. For
        /// example, a passive with only id and tooltip_id set writes just keys 1 and 17.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.uiImage_id))
                _output.Write(2, this.uiImage_id);
            if (!string.IsNullOrEmpty(this.passiveName_id))
                _output.Write(3, this.passiveName_id);
            if (!string.IsNullOrEmpty(this.onTrackBehaviour_id))
                _output.Write(4, this.onTrackBehaviour_id);
            if (!string.IsNullOrEmpty(this.offTrackBehaviour_id))
                _output.Write(5, this.offTrackBehaviour_id);
            if (!string.IsNullOrEmpty(this.waterBehaviour_id))
                _output.Write(6, this.waterBehaviour_id);
            if (!string.IsNullOrEmpty(this.waterVfx_id))
                _output.Write(7, this.waterVfx_id);
            if (!string.IsNullOrEmpty(this.waterText_id))
                _output.Write(8, this.waterText_id);
            if (!string.IsNullOrEmpty(this.dirtBehaviour_id))
                _output.Write(9, this.dirtBehaviour_id);
            if (!string.IsNullOrEmpty(this.dirtVfx_id))
                _output.Write(10, this.dirtVfx_id);
            if (!string.IsNullOrEmpty(this.dirtText_id))
                _output.Write(11, this.dirtText_id);
            if (!string.IsNullOrEmpty(this.driftBoostSet_id))
                _output.Write(12, this.driftBoostSet_id);
            if (!string.IsNullOrEmpty(this.boostPadBehaviour_id))
                _output.Write(13, this.boostPadBehaviour_id);
            if (!string.IsNullOrEmpty(this.jumpBehaviour_id))
                _output.Write(14, this.jumpBehaviour_id);
            if (!string.IsNullOrEmpty(this.jumpText_id))
                _output.Write(15, this.jumpText_id);
            if (!string.IsNullOrEmpty(this.jumpVfx_id))
                _output.Write(16, this.jumpVfx_id);
            if (!string.IsNullOrEmpty(this.tooltip_id))
                _output.Write(17, this.tooltip_id);
        }
    }
}
