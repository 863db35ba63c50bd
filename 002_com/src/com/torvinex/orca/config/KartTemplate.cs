/*
 * Describes one kart: numeric id, references to handling, view, VFX and upgrade path records, a
 * prefab asset, translated name and description, unlock levels, visibility and width. ReadKey and
 * Write share key numbers 1 to 6 and 8 to 15, and Write leaves out any field still at its default,
 * so reading that output restores the same values from the field initializers. Record references
 * are cached and reloaded when _IsPropertyDirty reports a changed id; the prefab, name and
 * description are looked up afresh on each read.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using assets = com.torvinex.assets;
    using sharedlang = com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartTemplate Raksha storage model</summary> 
    public class KartTemplate : RakshaItem {
        /// <summary>
        /// Written under key 1 on every Write, even when 0.
        /// </summary>
        public UInt32 id;

        [DefaultValue("")]
        public string handling_id = string.Empty;

        [DefaultValue("")]
        public string prefab_id = string.Empty;

        [DefaultValue("")]
        public string name_id = string.Empty;

        [DefaultValue("")]
        public string kartVFX_id = string.Empty;

        [DefaultValue("")]
        public string view_id = string.Empty;

        [DefaultValue("")]
        public string upgradePath_id = string.Empty;

        [DefaultValue("")]
        public string description_id = string.Empty;

        /// <summary>
        /// Written only when true, so false is stored by absence and restored by this initializer.
        /// </summary>
        [DefaultValue(false)]
        public bool visible = false;

        [DefaultValue("")]
        public string idLabel = string.Empty;

        /// <summary>
        /// The two level requirements are written only when non-zero; an absent key leaves 0.
        /// </summary>
        [DefaultValue(0)]
        public Int32 garageLevelRequired = 0;

        [DefaultValue(0)]
        public Int32 honorLevelRequired = 0;

        /// <summary>
        /// Non-zero default: a record with no key 14 reads back as 1.6, and Write emits key 14 only
        /// for any other width.
        /// </summary>
        [DefaultValue(1.6f)]
        public Single kartWidth = 1.6f;

        /// <summary>
        /// Separate from handling_id, so a kart can name a different HandlingTemplate for button
        /// controls or leave this empty.
        /// </summary>
        [DefaultValue("")]
        public string buttonHandling_id = string.Empty;

        public KartTemplate()
            : base() { }

        public KartTemplate(RakshaRoot root)
            : base(root) { }

        /// <summary>Kart handling</summary> 
        private HandlingTemplate _handling;
        [JsonIgnore]
        public HandlingTemplate handling {
            get {
                // Re-fetched from GameConfig only when _IsPropertyDirty flags the cache against
                // handling_id; otherwise the held object is returned.
                if (this._IsPropertyDirty(this._handling, this.handling_id)) {
                    this._handling = this.GetDb<GameConfig>().GetHandlingDatabaseById(this.handling_id);
                }
                return this._handling;
            }
            set {
                // A null value stores the empty id, which Write omits; a non-null value stores its
                // id and becomes the cache directly.
                this.handling_id = (value == null ? string.Empty : value.id);
                this._handling = value;
            }
        }

        /// <summary>
        /// No cache: each read looks the asset up again with the current prefab_id.
        /// </summary>
        [JsonIgnore]
        public assets::UnityAsset prefab {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.prefab_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation name {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.name_id);
            }
        }

        /// <summary>Vfx definition for kart</summary> 
        private KartVFXTemplate _kartVFX;
        [JsonIgnore]
        public KartVFXTemplate kartVFX {
            get {
                if (this._IsPropertyDirty(this._kartVFX, this.kartVFX_id)) {
                    this._kartVFX = this.GetDb<GameConfig>().GetKartVFXDatabaseById(this.kartVFX_id);
                }
                return this._kartVFX;
            }
            set {
                this.kartVFX_id = (value == null ? string.Empty : value.id);
                this._kartVFX = value;
            }
        }

        /// <summary>View for kart</summary> 
        private KartViewTemplate _view;
        [JsonIgnore]
        public KartViewTemplate view {
            get {
                if (this._IsPropertyDirty(this._view, this.view_id)) {
                    this._view = this.GetDb<GameConfig>().GetKartViewDatabaseById(this.view_id);
                }
                return this._view;
            }
            set {
                this.view_id = (value == null ? string.Empty : value.id);
                this._view = value;
            }
        }

        /// <summary>Kart upgrade paths</summary> 
        private KartUpgradePathGroup _upgradePath;
        /// <summary>
        /// Resolves to a group record, which itself resolves the list of upgrade paths this kart
        /// offers.
        /// </summary>
        [JsonIgnore]
        public KartUpgradePathGroup upgradePath {
            get {
                if (this._IsPropertyDirty(this._upgradePath, this.upgradePath_id)) {
                    this._upgradePath = this.GetDb<GameConfig>().GetKartUpgradePathGroupById(this.upgradePath_id);
                }
                return this._upgradePath;
            }
            set {
                this.upgradePath_id = (value == null ? string.Empty : value.id);
                this._upgradePath = value;
            }
        }

        [JsonIgnore]
        public sharedlang::Translation description {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.description_id);
            }
        }

        /// <summary>Specific kart handling for use with the button controls</summary> 
        private HandlingTemplate _buttonHandling;
        [JsonIgnore]
        public HandlingTemplate buttonHandling {
            get {
                if (this._IsPropertyDirty(this._buttonHandling, this.buttonHandling_id)) {
                    // Uses the same GetHandlingDatabaseById lookup as handling, with its own id
                    // and cache, so the two can point at different records.
                    this._buttonHandling = this.GetDb<GameConfig>().GetHandlingDatabaseById(this.buttonHandling_id);
                }
                return this._buttonHandling;
            }
            set {
                this.buttonHandling_id = (value == null ? string.Empty : value.id);
                this._buttonHandling = value;
            }
        }

        /// <summary>
        /// Key 7 has no case, so input carrying key 7 is passed to Skip like any unknown key.
        /// </summary>
        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadUint();
                    break;
                case 2:
                    this.handling_id = _input.ReadString();
                    break;
                case 3:
                    this.prefab_id = _input.ReadString();
                    break;
                case 4:
                    this.name_id = _input.ReadString();
                    break;
                case 5:
                    this.kartVFX_id = _input.ReadString();
                    break;
                case 6:
                    this.view_id = _input.ReadString();
                    break;
                // Key numbering resumes at 8 here and in Write, so upgradePath_id is stored under
                // key 8.
                case 8:
                    this.upgradePath_id = _input.ReadString();
                    break;
                case 9:
                    this.description_id = _input.ReadString();
                    break;
                case 10:
                    this.visible = _input.ReadBool();
                    break;
                case 11:
                    this.idLabel = _input.ReadString();
                    break;
                case 12:
                    this.garageLevelRequired = _input.ReadInt();
                    break;
                case 13:
                    this.honorLevelRequired = _input.ReadInt();
                    break;
                case 14:
                    // The value read replaces the 1.6 initializer; a record without key 14 keeps
                    // it.
                    this.kartWidth = _input.ReadFloat();
                    break;
                case 15:
                    this.buttonHandling_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Writes key 1 always and every other field only when it differs from its initializer
        /// default; for example, a visible kart of width 1.6 with no level requirements writes key
        /// 10 but not keys 12, 13 or 14.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.handling_id))
                _output.Write(2, this.handling_id);
            if (!string.IsNullOrEmpty(this.prefab_id))
                _output.Write(3, this.prefab_id);
            if (!string.IsNullOrEmpty(this.name_id))
                _output.Write(4, this.name_id);
            if (!string.IsNullOrEmpty(this.kartVFX_id))
                _output.Write(5, this.kartVFX_id);
            if (!string.IsNullOrEmpty(this.view_id))
                _output.Write(6, this.view_id);
            if (!string.IsNullOrEmpty(this.upgradePath_id))
                _output.Write(8, this.upgradePath_id);
            if (!string.IsNullOrEmpty(this.description_id))
                _output.Write(9, this.description_id);
            if (this.visible)
                _output.Write(10, this.visible);
            if (!string.IsNullOrEmpty(this.idLabel))
                _output.Write(11, this.idLabel);
            if (this.garageLevelRequired != 0)
                _output.Write(12, this.garageLevelRequired);
            if (this.honorLevelRequired != 0)
                _output.Write(13, this.honorLevelRequired);
            // Exact float comparison: only a width of exactly 1.6f is left out, any other value is
            // written.
            if (this.kartWidth != 1.6f)
                _output.Write(14, this.kartWidth);
            if (!string.IsNullOrEmpty(this.buttonHandling_id))
                _output.Write(15, this.buttonHandling_id);
        }
    }
}
