/*
 * Holds one kart's visual effect configuration as a Raksha item: plain asset id strings,
 * left/right effect pairs stored inline, and arrays of pairs, one per boost level. When a record
 * is read, ReadKey is called once per stored key and assigns the matching field. Write emits the
 * same keys 1 to 14, skipping empty strings and null objects, so a skipped field keeps its
 * initializer when a fresh object reads it back. The asset properties resolve their ids through
 * the AssetsConfig database on every read and cache nothing.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using assets = com.torvinex.assets;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartVFXTemplate Raksha storage model</summary> 
    public class KartVFXTemplate : RakshaItem {
        /// <summary>
        /// Key 1; Write always emits it, even when it is empty.
        /// </summary>
        public string id = string.Empty;

        /// <summary>
        /// Asset id resolved by the idle property; an empty id is not written.
        /// </summary>
        [DefaultValue("")]
        public string idle_id = string.Empty;

        /// <summary>
        /// Left/right pairs are stored inline, not as ids: there is no KartLeftRightVFX table.
        /// Null is the default and is not written.
        /// </summary>
        [DefaultValue(null)]
        public KartLeftRightVFXTemplate exhaustBottle = null;

        /// <summary>
        /// Stored under key 4 and read back with ReadObject as its own KartLeftRightVFXTemplate.
        /// </summary>
        [DefaultValue(null)]
        public KartLeftRightVFXTemplate bigExhaustBottle = null;

        [DefaultValue(null)]
        public KartLeftRightVFXTemplate boostPadExhaust = null;

        /// <summary>
        /// Asset id for the boost pad effect, key 6; unlike boostPadExhaust it is a lookup id, not
        /// an inline pair.
        /// </summary>
        [DefaultValue("")]
        public string boostPad_id = string.Empty;

        [DefaultValue(null)]
        public KartLeftRightVFXTemplate wheelSkidOnSpot = null;

        /// <summary>
        /// One left/right pair per boost level, in level order.
        /// </summary>
        public KartLeftRightVFXTemplate[] exhaustBoostLevels = new KartLeftRightVFXTemplate[0];

        /// <summary>
        /// Starts as an empty array, not null. Write skips a level array only when it is null, so
        /// an empty array is still passed to the output under key 9.
        /// </summary>
        public KartLeftRightVFXTemplate[] exhaustBoostBuildingLevels = new KartLeftRightVFXTemplate[0];

        public KartLeftRightVFXTemplate[] wheelBoostLevels = new KartLeftRightVFXTemplate[0];

        [DefaultValue("")]
        public string shield_id = string.Empty;

        [DefaultValue("")]
        public string magnetCaster_id = string.Empty;

        [DefaultValue("")]
        public string magnetTarget_id = string.Empty;

        [DefaultValue("")]
        public string pickup_id = string.Empty;

        public KartVFXTemplate()
            : base() { }

        public KartVFXTemplate(RakshaRoot root)
            : base(root) { }

        [JsonIgnore]
        public assets::UnityAsset idle {
            //config: assets.xml
            get {
                // There is no cached field, so every read of idle performs a fresh AssetsConfig
                // lookup with the current idle_id.
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.idle_id);
            }
        }

        [JsonIgnore]
        public assets::UnityAsset boostPad {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.boostPad_id);
            }
        }

        [JsonIgnore]
        public assets::UnityAsset shield {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.shield_id);
            }
        }

        [JsonIgnore]
        public assets::UnityAsset magnetCaster {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.magnetCaster_id);
            }
        }

        [JsonIgnore]
        public assets::UnityAsset magnetTarget {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.magnetTarget_id);
            }
        }

        [JsonIgnore]
        public assets::UnityAsset pickup {
            //config: assets.xml
            get {
                return this.GetDb<assets::AssetsConfig>().GetAssetById(this.pickup_id);
            }
        }

        /// <summary>
        /// Each case number must match the key that Write uses for the same field. Any key not
        /// listed goes to Skip, so a record that contains keys this class does not know still
        /// loads.
        /// </summary>
        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.idle_id = _input.ReadString();
                    break;
                case 3:
                    // The type argument tells ReadObject which class to build; a stored pair
                    // replaces the whole field, not just one side.
                    this.exhaustBottle = (KartLeftRightVFXTemplate)_input.ReadObject(typeof(KartLeftRightVFXTemplate));
                    break;
                case 4:
                    this.bigExhaustBottle = (KartLeftRightVFXTemplate)_input.ReadObject(typeof(KartLeftRightVFXTemplate));
                    break;
                case 5:
                    this.boostPadExhaust = (KartLeftRightVFXTemplate)_input.ReadObject(typeof(KartLeftRightVFXTemplate));
                    break;
                case 6:
                    this.boostPad_id = _input.ReadString();
                    break;
                case 7:
                    this.wheelSkidOnSpot = (KartLeftRightVFXTemplate)_input.ReadObject(typeof(KartLeftRightVFXTemplate));
                    break;
                case 8:
                    // ReadObjects replaces the entire array, so the levels come back in stored
                    // order and any previous array is dropped.
                    this.exhaustBoostLevels = (KartLeftRightVFXTemplate[])_input.ReadObjects(typeof(KartLeftRightVFXTemplate));
                    break;
                case 9:
                    this.exhaustBoostBuildingLevels = (KartLeftRightVFXTemplate[])_input.ReadObjects(typeof(KartLeftRightVFXTemplate));
                    break;
                case 10:
                    this.wheelBoostLevels = (KartLeftRightVFXTemplate[])_input.ReadObjects(typeof(KartLeftRightVFXTemplate));
                    break;
                case 11:
                    this.shield_id = _input.ReadString();
                    break;
                case 12:
                    this.magnetCaster_id = _input.ReadString();
                    break;
                case 13:
                    this.magnetTarget_id = _input.ReadString();
                    break;
                case 14:
                    this.pickup_id = _input.ReadString();
                    break;
                default:
                    // Skip consumes the unknown value so that the next key is read from the right
                    // position.
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Keys are emitted in ascending order, 1 to 14, mirroring the cases in ReadKey.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            // The id is written unconditionally; every other field is written only when it differs
            // from its empty or null default.
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.idle_id))
                _output.Write(2, this.idle_id);
            if (this.exhaustBottle != null)
                _output.Write(3, this.exhaustBottle, true);
            if (this.bigExhaustBottle != null)
                _output.Write(4, this.bigExhaustBottle, true);
            if (this.boostPadExhaust != null)
                _output.Write(5, this.boostPadExhaust, true);
            if (!string.IsNullOrEmpty(this.boostPad_id))
                _output.Write(6, this.boostPad_id);
            if (this.wheelSkidOnSpot != null)
                _output.Write(7, this.wheelSkidOnSpot, true);
            // The level arrays are checked only for null, not for length, unlike the string ids,
            // which are checked for empty as well.
            if (this.exhaustBoostLevels != null)
                _output.Write(8, this.exhaustBoostLevels);
            if (this.exhaustBoostBuildingLevels != null)
                _output.Write(9, this.exhaustBoostBuildingLevels);
            if (this.wheelBoostLevels != null)
                _output.Write(10, this.wheelBoostLevels);
            if (!string.IsNullOrEmpty(this.shield_id))
                _output.Write(11, this.shield_id);
            if (!string.IsNullOrEmpty(this.magnetCaster_id))
                _output.Write(12, this.magnetCaster_id);
            if (!string.IsNullOrEmpty(this.magnetTarget_id))
                _output.Write(13, this.magnetTarget_id);
            if (!string.IsNullOrEmpty(this.pickup_id))
                _output.Write(14, this.pickup_id);
        }
    }
}
