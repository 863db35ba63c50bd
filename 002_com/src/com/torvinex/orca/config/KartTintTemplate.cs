/*
 * Describes one kart tint: a numeric id, a translated name, the owning kart by numeric id, a
 * colour string and a label, stored through ReadKey and Write under keys 1 to 5. The kart property
 * turns the nullable kart_id into a cached KartTemplate, and name is looked up on every read.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using sharedlang = com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartTintTemplate Raksha storage model</summary> 
    public class KartTintTemplate : RakshaItem {
        public UInt32 id;

        [DefaultValue("")]
        public string name_id = string.Empty;

        /// <summary>
        /// Nullable so that no kart is distinct from a number; null after construction and when the
        /// kart setter receives null.
        /// </summary>
        [DefaultValue(0)]
        public UInt32? kart_id;

        /// <summary>
        /// Stored and written as a plain string; nothing here parses it.
        /// </summary>
        [DefaultValue("")]
        public string colour = string.Empty;

        [DefaultValue("")]
        public string idLabel = string.Empty;

        public KartTintTemplate()
            : base() { }

        public KartTintTemplate(RakshaRoot root)
            : base(root) { }

        [JsonIgnore]
        public sharedlang::Translation name {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.name_id);
            }
        }

        /// <summary>Kart id this tint is attached to</summary> 
        private KartTemplate _kart;
        [JsonIgnore]
        public KartTemplate kart {
            get {
                // No kart_id value gives null without a lookup; otherwise the kart is fetched by
                // number and kept until _IsPropertyDirty reports a change.
                if (this._IsPropertyDirty(this._kart, this.kart_id)) {
                    this._kart = (!this.kart_id.HasValue ? null : this.GetDb<GameConfig>().GetKartDatabaseById(this.kart_id.Value));
                }
                return this._kart;
            }
            set {
                this.kart_id = (value == null ? default(UInt32?) : value.id);
                this._kart = value;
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
                    this.kart_id = _input.ReadUint();
                    break;
                case 4:
                    this.colour = _input.ReadString();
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
            // Null and 0 are both omitted, so a kart_id of 0 reads back as null.
            if (this.kart_id.HasValue && this.kart_id.Value != 0)
                _output.Write(3, this.kart_id.Value);
            if (!string.IsNullOrEmpty(this.colour))
                _output.Write(4, this.colour);
            if (!string.IsNullOrEmpty(this.idLabel))
                _output.Write(5, this.idLabel);
        }
    }
}
