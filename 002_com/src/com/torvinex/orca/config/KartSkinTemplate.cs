/*
 * Describes one kart skin: a numeric id, a translated name, the owning kart by numeric id, a
 * prefab asset and a label, stored through ReadKey and Write under keys 1 to 5. The kart property
 * turns the nullable kart_id into a cached KartTemplate, while name and prefab are looked up on
 * every read.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using assets = com.torvinex.assets;
    using sharedlang = com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartSkinTemplate Raksha storage model</summary> 
    public class KartSkinTemplate : RakshaItem {
        public UInt32 id;

        [DefaultValue("")]
        public string name_id = string.Empty;

        /// <summary>
        /// Nullable so that no kart is distinct from a number; it is null after construction and
        /// whenever the kart setter receives null.
        /// </summary>
        [DefaultValue(0)]
        public UInt32? kart_id;

        [DefaultValue("")]
        public string prefab_id = string.Empty;

        [DefaultValue("")]
        public string idLabel = string.Empty;

        public KartSkinTemplate()
            : base() { }

        public KartSkinTemplate(RakshaRoot root)
            : base(root) { }

        [JsonIgnore]
        public sharedlang::Translation name {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.name_id);
            }
        }

        /// <summary>Kart id this skin is attached to</summary> 
        private KartTemplate _kart;
        [JsonIgnore]
        public KartTemplate kart {
            get {
                if (this._IsPropertyDirty(this._kart, this.kart_id)) {
                    // A kart_id with no value gives null without a database call; otherwise the
                    // kart is fetched by its number and kept until _IsPropertyDirty reports a
                    // change.
                    this._kart = (!this.kart_id.HasValue ? null : this.GetDb<GameConfig>().GetKartDatabaseById(this.kart_id.Value));
                }
                return this._kart;
            }
            set {
                this.kart_id = (value == null ? default(UInt32?) : value.id);
                this._kart = value;
            }
        }

        [JsonIgnore]
        public assets::UnityAsset prefab {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.prefab_id);
            }
        }

        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadUint();
                    break;
                case 2:
                    this.name_id = _input.ReadString();
                    break;
                case 3:
                    // Any key 3 present, even with value 0, gives kart_id a value.
                    this.kart_id = _input.ReadUint();
                    break;
                case 4:
                    this.prefab_id = _input.ReadString();
                    break;
                case 5:
                    this.idLabel = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.name_id))
                _output.Write(2, this.name_id);
            // Null and zero are both left out, so a kart_id of 0 comes back as null after a Write
            // and ReadKey round trip, and the kart getter then returns null.
            if (this.kart_id.HasValue && this.kart_id.Value != 0)
                _output.Write(3, this.kart_id.Value);
            if (!string.IsNullOrEmpty(this.prefab_id))
                _output.Write(4, this.prefab_id);
            if (!string.IsNullOrEmpty(this.idLabel))
                _output.Write(5, this.idLabel);
        }
    }
}
