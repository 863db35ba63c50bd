/*
 * Describes one view event on a kart: an animator trigger, a sound trigger, a VFX asset id and a
 * shield disable time. ReadKey and Write share keys 1 to 5. Write always emits the id and omits
 * empty strings and a zero time. The spawnVfx property resolves its id through AssetsConfig on
 * each read.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using assets = com.torvinex.assets;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartViewEventTemplate Raksha storage model</summary> 
    public class KartViewEventTemplate : RakshaItem {
        /// <summary>
        /// Key 1, always written; KartViewTemplate finds events by this id.
        /// </summary>
        public string id = string.Empty;

        /// <summary>
        /// Animator trigger fired on the kart and driver; empty means none.
        /// </summary>
        [DefaultValue("")]
        public string animationTrigger = string.Empty;

        /// <summary>
        /// Sound event posted on the kart; empty means none.
        /// </summary>
        [DefaultValue("")]
        public string soundTrigger = string.Empty;

        /// <summary>
        /// Asset id resolved by spawnVfx on every read; empty is not written.
        /// </summary>
        [DefaultValue("")]
        public string spawnVfx_id = string.Empty;

        /// <summary>
        /// Seconds the shield stays disabled; 0 leaves the shield alone.
        /// </summary>
        [DefaultValue(0f)]
        public Single disableShieldTime = 0f;

        public KartViewEventTemplate()
            : base() { }

        public KartViewEventTemplate(RakshaRoot root)
            : base(root) { }

        [JsonIgnore]
        public assets::UnityAsset spawnVfx {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.spawnVfx_id);
            }
        }

        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.animationTrigger = _input.ReadString();
                    break;
                case 3:
                    this.soundTrigger = _input.ReadString();
                    break;
                case 4:
                    this.spawnVfx_id = _input.ReadString();
                    break;
                case 5:
                    // Read as a float; a value of 0 read here has the same effect as leaving the
                    // key out.
                    this.disableShieldTime = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.animationTrigger))
                _output.Write(2, this.animationTrigger);
            if (!string.IsNullOrEmpty(this.soundTrigger))
                _output.Write(3, this.soundTrigger);
            if (!string.IsNullOrEmpty(this.spawnVfx_id))
                _output.Write(4, this.spawnVfx_id);
            // This is an exact comparison against 0f, so any non-zero value, negative ones
            // included, is written under key 5.
            if (this.disableShieldTime != 0f)
                _output.Write(5, this.disableShieldTime);
        }
    }
}
