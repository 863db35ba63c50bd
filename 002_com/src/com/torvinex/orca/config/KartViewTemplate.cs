/*
 * Holds one kart's turning and wheel tuning values and the ids of two view events. The view event
 * properties keep a cached KartViewEventTemplate and fetch it again from GameConfig whenever
 * _IsPropertyDirty returns true for the cached object and the current id. The setters store the
 * object and its id together. Write omits each float that equals its initializer and each empty
 * id, so a record holding only an id reads back with all the defaults.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartViewTemplate Raksha storage model</summary> 
    public class KartViewTemplate : RakshaItem {
        public string id = string.Empty;

        /// <summary>
        /// The float defaults match the values KartView uses when a kart has no view; Write
        /// compares against the same literals, so the DefaultValue, the initializer and that check
        /// must change together.
        /// </summary>
        [DefaultValue(50f)]
        public Single turnAngleMultiplier = 50f;

        /// <summary>
        /// Used in place of turnAngleMultiplier while drifting, going by its name; the default is
        /// 80 and Write omits it at 80.
        /// </summary>
        [DefaultValue(80f)]
        public Single turnAngleMultiplierDrift = 80f;

        [DefaultValue(50f)]
        public Single turnAngleMultiplierArrow = 50f;

        /// <summary>
        /// Default 200; key 5. Write leaves it out whenever it equals 200f exactly.
        /// </summary>
        [DefaultValue(200f)]
        public Single turnAngleBlendSpeed = 200f;

        [DefaultValue(800f)]
        public Single turnAngleBlendSpeedDrift = 800f;

        /// <summary>
        /// Default 300; key 7.
        /// </summary>
        [DefaultValue(300f)]
        public Single wheelRotateSpeed = 300f;

        /// <summary>
        /// Id of a KartViewEventTemplate in GameConfig; empty is not written.
        /// </summary>
        [DefaultValue("")]
        public string visualsOnHitTrackEdge_id = string.Empty;

        [DefaultValue("")]
        public string visualsOnShieldHit_id = string.Empty;

        public KartViewTemplate()
            : base() { }

        public KartViewTemplate(RakshaRoot root)
            : base(root) { }

        /// <summary>View event played when the kart hits the track edge</summary> 
        private KartViewEventTemplate _visualsOnHitTrackEdge;
        /// <summary>
        /// The cached event is returned until _IsPropertyDirty reports it against the current id;
        /// only then is the GameConfig lookup repeated.
        /// </summary>
        [JsonIgnore]
        public KartViewEventTemplate visualsOnHitTrackEdge {
            get {
                if (this._IsPropertyDirty(this._visualsOnHitTrackEdge, this.visualsOnHitTrackEdge_id)) {
                    this._visualsOnHitTrackEdge = this.GetDb<GameConfig>().GetKartViewEventDatabaseById(this.visualsOnHitTrackEdge_id);
                }
                return this._visualsOnHitTrackEdge;
            }
            set {
                // A null value clears the id to empty. Setting the id and the cache together keeps
                // the getter from fetching again right after a set.
                this.visualsOnHitTrackEdge_id = (value == null ? string.Empty : value.id);
                this._visualsOnHitTrackEdge = value;
            }
        }

        /// <summary>View event played when the kart's shield blocks a hit</summary> 
        private KartViewEventTemplate _visualsOnShieldHit;
        /// <summary>
        /// Follows the same cache and dirty-check pattern as visualsOnHitTrackEdge, but for
        /// visualsOnShieldHit_id.
        /// </summary>
        [JsonIgnore]
        public KartViewEventTemplate visualsOnShieldHit {
            get {
                if (this._IsPropertyDirty(this._visualsOnShieldHit, this.visualsOnShieldHit_id)) {
                    this._visualsOnShieldHit = this.GetDb<GameConfig>().GetKartViewEventDatabaseById(this.visualsOnShieldHit_id);
                }
                return this._visualsOnShieldHit;
            }
            set {
                this.visualsOnShieldHit_id = (value == null ? string.Empty : value.id);
                this._visualsOnShieldHit = value;
            }
        }

        /// <summary>
        /// Only id strings and floats are assigned here; the cached event objects are left as they
        /// are.
        /// </summary>
        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.turnAngleMultiplier = _input.ReadFloat();
                    break;
                case 3:
                    this.turnAngleMultiplierDrift = _input.ReadFloat();
                    break;
                case 4:
                    this.turnAngleMultiplierArrow = _input.ReadFloat();
                    break;
                case 5:
                    this.turnAngleBlendSpeed = _input.ReadFloat();
                    break;
                case 6:
                    this.turnAngleBlendSpeedDrift = _input.ReadFloat();
                    break;
                case 7:
                    this.wheelRotateSpeed = _input.ReadFloat();
                    break;
                case 8:
                    this.visualsOnHitTrackEdge_id = _input.ReadString();
                    break;
                case 9:
                    this.visualsOnShieldHit_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Each float is compared with the literal used in its initializer. For example, a
        /// turnAngleMultiplier of 50 is omitted, while 50.5 is written under key 2.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            _output.Write(1, this.id);
            if (this.turnAngleMultiplier != 50f)
                _output.Write(2, this.turnAngleMultiplier);
            if (this.turnAngleMultiplierDrift != 80f)
                _output.Write(3, this.turnAngleMultiplierDrift);
            if (this.turnAngleMultiplierArrow != 50f)
                _output.Write(4, this.turnAngleMultiplierArrow);
            if (this.turnAngleBlendSpeed != 200f)
                _output.Write(5, this.turnAngleBlendSpeed);
            if (this.turnAngleBlendSpeedDrift != 800f)
                _output.Write(6, this.turnAngleBlendSpeedDrift);
            if (this.wheelRotateSpeed != 300f)
                _output.Write(7, this.wheelRotateSpeed);
            // Event ids follow the usual rule: only non-empty ids are written.
            if (!string.IsNullOrEmpty(this.visualsOnHitTrackEdge_id))
                _output.Write(8, this.visualsOnHitTrackEdge_id);
            if (!string.IsNullOrEmpty(this.visualsOnShieldHit_id))
                _output.Write(9, this.visualsOnShieldHit_id);
        }
    }
}
