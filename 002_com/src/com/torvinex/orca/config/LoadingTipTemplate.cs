/*
 * Describes one loading-screen tip: translation ids for the title and description, an image asset
 * id, a list of arena ids and one arena id. The translation and image properties look up their ids
 * on every read. showInArenas resolves its whole list once and keeps it. showAmountNeededForArena
 * fetches again when _IsPropertyDirty reports that the cache and the id disagree. ReadKey and
 * Write share keys 1 to 6.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using assets = com.torvinex.assets;
    using sharedlang = com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;

    /// <summary>LoadingTipTemplate Raksha storage model</summary> 
    public class LoadingTipTemplate : RakshaItem {
        /// <summary>
        /// Numeric id, matching GameConfig.GetLoadingTipById(uint); always written.
        /// </summary>
        public UInt32 id;

        /// <summary>
        /// Translation id resolved through LangConfig by title; empty is not written.
        /// </summary>
        [DefaultValue("")]
        public string title_id = string.Empty;

        [DefaultValue("")]
        public string description_id = string.Empty;

        /// <summary>
        /// Asset id resolved through AssetsConfig by uiImage; key 4.
        /// </summary>
        [DefaultValue("")]
        public string uiImage_id = string.Empty;

        /// <summary>
        /// Arenas in which this tip may be shown. Starts as an empty array, not null.
        /// </summary>
        public string[] showInArenas_id = new String[0];

        /// <summary>
        /// Arena whose unlock requirement the tip displays; empty means no requirement panel.
        /// </summary>
        [DefaultValue("")]
        public string showAmountNeededForArena_id = string.Empty;

        public LoadingTipTemplate()
            : base() { }

        public LoadingTipTemplate(RakshaRoot root)
            : base(root) { }

        [JsonIgnore]
        public sharedlang::Translation title {
            //config: lang.xml
            get {
                // A fresh lookup on every read; nothing is cached for the translations.
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.title_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation description {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.description_id);
            }
        }

        [JsonIgnore]
        public assets::UnityAsset uiImage {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.uiImage_id);
            }
        }

        /// <summary>Arenas the tip is shown in</summary> 
        private ArenaTemplate[] _showInArenas;
        [JsonIgnore]
        public ArenaTemplate[] showInArenas {
            get {
                // Cached on first read and not refreshed when showInArenas_id is changed directly;
                // use the setter to keep both in step.
                if (this._showInArenas == null) {
                    // The cache check is only against null. If GetArenaDatabaseList returns null,
                    // the next read tries the lookup again.
                    this._showInArenas = this.GetDb<GameConfig>().GetArenaDatabaseList(this.showInArenas_id);
                }
                return this._showInArenas;
            }
            set {
                // _GetListIds maps each arena to its id through the lambda, so the id array and
                // the cached arenas are replaced together.
                this.showInArenas_id = this._GetListIds<ArenaTemplate>(value, o => { return o.id; });
                this._showInArenas = value;
            }
        }

        /// <summary>Arena whose requirement amount is shown</summary> 
        private ArenaTemplate _showAmountNeededForArena;
        [JsonIgnore]
        public ArenaTemplate showAmountNeededForArena {
            get {
                // Unlike showInArenas, this single arena is checked against its id on every read.
                if (this._IsPropertyDirty(this._showAmountNeededForArena, this.showAmountNeededForArena_id)) {
                    this._showAmountNeededForArena = this.GetDb<GameConfig>().GetArenaDatabaseById(this.showAmountNeededForArena_id);
                }
                return this._showAmountNeededForArena;
            }
            set {
                // A null value clears the id to empty, so Write then omits key 6.
                this.showAmountNeededForArena_id = (value == null ? string.Empty : value.id);
                this._showAmountNeededForArena = value;
            }
        }

        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    // The numeric id is read as an unsigned integer under key 1.
                    this.id = _input.ReadUint();
                    break;
                case 2:
                    this.title_id = _input.ReadString();
                    break;
                case 3:
                    this.description_id = _input.ReadString();
                    break;
                case 4:
                    this.uiImage_id = _input.ReadString();
                    break;
                case 5:
                    // ReadStrings replaces the id array; a showInArenas list that was already
                    // resolved stays cached and is not rebuilt from the new ids.
                    this.showInArenas_id = _input.ReadStrings();
                    break;
                case 6:
                    this.showAmountNeededForArena_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // The id is always written, even when it is 0.
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.title_id))
                _output.Write(2, this.title_id);
            if (!string.IsNullOrEmpty(this.description_id))
                _output.Write(3, this.description_id);
            if (!string.IsNullOrEmpty(this.uiImage_id))
                _output.Write(4, this.uiImage_id);
            // This array is written without the empty or null check that the other fields get.
            _output.Write(5, this.showInArenas_id);
            if (!string.IsNullOrEmpty(this.showAmountNeededForArena_id))
                _output.Write(6, this.showAmountNeededForArena_id);
        }
    }
}
