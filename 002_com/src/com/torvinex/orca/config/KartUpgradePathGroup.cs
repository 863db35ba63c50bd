/*
 * Groups a list of kart upgrade paths under a string id, storing only the path ids and resolving
 * them to KartUpgradePathTemplate objects on first read. ReadKey and Write use key 1 for the id
 * and key 2 for the id array.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.Collections.Generic;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartUpgradePathGroup Raksha storage model</summary> 
    public class KartUpgradePathGroup : RakshaItem {
        public string id = string.Empty;

        /// <summary>
        /// Starts as an empty array rather than null, so Write has an array to emit before any
        /// input is read.
        /// </summary>
        public string[] upgrades_id = new String[0];

        public KartUpgradePathGroup()
            : base() { }

        public KartUpgradePathGroup(RakshaRoot root)
            : base(root) { }

        /// <summary>List of Upgrade Paths available to a Kart</summary> 
        private KartUpgradePathTemplate[] _upgrades;
        [JsonIgnore]
        public KartUpgradePathTemplate[] upgrades {
            get {
                // Unlike the single-record properties, this cache is filled only while null:
                // changing upgrades_id alone after the first read leaves the old array in place
                // until the setter runs.
                if (this._upgrades == null) {
                    this._upgrades = this.GetDb<GameConfig>().GetKartUpgradePathList(this.upgrades_id);
                }
                return this._upgrades;
            }
            set {
                this.upgrades_id = this._GetListIds<KartUpgradePathTemplate>(value, o => { return o.id; });
                this._upgrades = value;
            }
        }

        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.upgrades_id = _input.ReadStrings();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            _output.Write(1, this.id);
            // Both keys are written every time, including an empty id or an empty array.
            _output.Write(2, this.upgrades_id);
        }
    }
}
