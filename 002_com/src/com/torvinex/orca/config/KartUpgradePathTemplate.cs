/*
 * One level of a kart's upgrade path in the raksha format: thirteen keyed fields, read by ReadKey
 * and written by Write, each left out at its default except id. Five properties turn _id strings
 * into passives and tryptics from GameConfig. Each keeps the object it found and looks it up again
 * only when _IsPropertyDirty returns true for the held object and id. Setting one of these
 * properties writes the chosen object's id back, so Write stores the link.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using JsonFx.Json;
    using raksha;

    /// <summary>KartUpgradePathTemplate Raksha storage model</summary> 
    public class KartUpgradePathTemplate : RakshaItem {
        /// <summary>
        /// Key 1, always written; KartUpgradePathGroup lists these by id.
        /// </summary>
        public string id = string.Empty;

        /// <summary>
        /// Key 2; level 0 is never written and reads back as 0.
        /// </summary>
        [DefaultValue(0)]
        public Int32 level = 0;

        [DefaultValue(0f)]
        public Single maxSpeed = 0f;

        /// <summary>
        /// The "power" figure shown in the UI for this level.
        /// </summary>
        [DefaultValue(0)]
        public Int32 uiSpeed = 0;

        /// <summary>
        /// Keys 5 to 7; an empty passive id is never written.
        /// </summary>
        [DefaultValue("")]
        public string primaryPassive_id = string.Empty;

        [DefaultValue("")]
        public string secondPassive_id = string.Empty;

        [DefaultValue("")]
        public string thirdPassive_id = string.Empty;

        [DefaultValue(0)]
        public Int32 softCurrencyToUpgrade = 0;

        /// <summary>
        /// A 64-bit millisecond count, read with ReadLong under key 9; for example, a 2-minute
        /// upgrade is 120000.
        /// </summary>
        [DefaultValue(0L)]
        public Int64 timeToUpgradeMsecs = 0L;

        [DefaultValue(0)]
        public Int32 xpReward = 0;

        /// <summary>
        /// False is the default and is never written; only true produces key 11.
        /// </summary>
        [DefaultValue(false)]
        public bool buyingStartsAtThisLevel = false;

        /// <summary>
        /// trypticHonor_id and trypticSpanner_id are independent: both may be set, and each getter
        /// resolves its own.
        /// </summary>
        [DefaultValue("")]
        public string trypticHonor_id = string.Empty;

        [DefaultValue("")]
        public string trypticSpanner_id = string.Empty;

        public KartUpgradePathTemplate()
            : base() { }

        public KartUpgradePathTemplate(RakshaRoot root)
            : base(root) { }

        /// <summary>First passive unlocked at this level</summary> 
        private KartPassiveTemplate _primaryPassive;
        /// <summary>
        /// JsonIgnore keeps the resolved object out of JSON, so primaryPassive_id carries the link.
        /// </summary>
        [JsonIgnore]
        public KartPassiveTemplate primaryPassive {
            get {
                // When the check is false, the held object comes back with no database call;
                // otherwise GetKartPassiveById runs with the current id.
                if (this._IsPropertyDirty(this._primaryPassive, this.primaryPassive_id)) {
                    this._primaryPassive = this.GetDb<GameConfig>().GetKartPassiveById(this.primaryPassive_id);
                }
                return this._primaryPassive;
            }
            set {
                // Setting null empties the id, so Write then leaves key 5 out.
                this.primaryPassive_id = (value == null ? string.Empty : value.id);
                // The object is cached together with its id, so a following get can return it
                // without a lookup.
                this._primaryPassive = value;
            }
        }

        /// <summary>Second passive unlocked at this level</summary> 
        private KartPassiveTemplate _secondPassive;
        [JsonIgnore]
        public KartPassiveTemplate secondPassive {
            get {
                // The same cache-and-lookup as primaryPassive, for key 6.
                if (this._IsPropertyDirty(this._secondPassive, this.secondPassive_id)) {
                    this._secondPassive = this.GetDb<GameConfig>().GetKartPassiveById(this.secondPassive_id);
                }
                return this._secondPassive;
            }
            set {
                this.secondPassive_id = (value == null ? string.Empty : value.id);
                this._secondPassive = value;
            }
        }

        /// <summary>Third passive unlocked at this level</summary> 
        private KartPassiveTemplate _thirdPassive;
        [JsonIgnore]
        public KartPassiveTemplate thirdPassive {
            get {
                // The same again for key 7; all three passives come from GetKartPassiveById.
                if (this._IsPropertyDirty(this._thirdPassive, this.thirdPassive_id)) {
                    this._thirdPassive = this.GetDb<GameConfig>().GetKartPassiveById(this.thirdPassive_id);
                }
                return this._thirdPassive;
            }
            set {
                this.thirdPassive_id = (value == null ? string.Empty : value.id);
                this._thirdPassive = value;
            }
        }

        /// <summary>Tryptic shown after the upgrade when honor-based progression is on</summary> 
        private TutorialTryptic _trypticHonor;
        [JsonIgnore]
        public TutorialTryptic trypticHonor {
            get {
                // Tryptics resolve through GetTutorialTrypticById instead of the passive lookup;
                // this one is key 12.
                if (this._IsPropertyDirty(this._trypticHonor, this.trypticHonor_id)) {
                    this._trypticHonor = this.GetDb<GameConfig>().GetTutorialTrypticById(this.trypticHonor_id);
                }
                return this._trypticHonor;
            }
            set {
                this.trypticHonor_id = (value == null ? string.Empty : value.id);
                this._trypticHonor = value;
            }
        }

        /// <summary>Tryptic shown after the upgrade when progression is spanner-based</summary> 
        private TutorialTryptic _trypticSpanner;
        [JsonIgnore]
        public TutorialTryptic trypticSpanner {
            get {
                // The same pattern for the spanner tryptic, key 13.
                if (this._IsPropertyDirty(this._trypticSpanner, this.trypticSpanner_id)) {
                    this._trypticSpanner = this.GetDb<GameConfig>().GetTutorialTrypticById(this.trypticSpanner_id);
                }
                return this._trypticSpanner;
            }
            set {
                this.trypticSpanner_id = (value == null ? string.Empty : value.id);
                this._trypticSpanner = value;
            }
        }

        /// <summary>
        /// Only the id strings are set here. Cached objects are left as they are, for the getters'
        /// dirty check to compare against the new ids.
        /// </summary>
        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.level = _input.ReadInt();
                    break;
                case 3:
                    this.maxSpeed = _input.ReadFloat();
                    break;
                case 4:
                    this.uiSpeed = _input.ReadInt();
                    break;
                case 5:
                    this.primaryPassive_id = _input.ReadString();
                    break;
                case 6:
                    this.secondPassive_id = _input.ReadString();
                    break;
                case 7:
                    this.thirdPassive_id = _input.ReadString();
                    break;
                case 8:
                    this.softCurrencyToUpgrade = _input.ReadInt();
                    break;
                case 9:
                    // Key 9 is the one field read as a long, matching the Int64 field and the long
                    // value that Write sends.
                    this.timeToUpgradeMsecs = _input.ReadLong();
                    break;
                case 10:
                    this.xpReward = _input.ReadInt();
                    break;
                case 11:
                    this.buyingStartsAtThisLevel = _input.ReadBool();
                    break;
                case 12:
                    this.trypticHonor_id = _input.ReadString();
                    break;
                case 13:
                    this.trypticSpanner_id = _input.ReadString();
                    break;
                default:
                    // Unknown keys are skipped, which leaves their fields at their initial values.
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// For example, level 3 and maxSpeed 12.5 with everything else at its default writes keys
        /// 1, 2 and 3. Reading that back restores those values and leaves the rest at their
        /// defaults.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            // Written even when empty, so every record has key 1.
            _output.Write(1, this.id);
            if (this.level != 0)
                _output.Write(2, this.level);
            if (this.maxSpeed != 0f)
                _output.Write(3, this.maxSpeed);
            if (this.uiSpeed != 0)
                _output.Write(4, this.uiSpeed);
            if (!string.IsNullOrEmpty(this.primaryPassive_id))
                _output.Write(5, this.primaryPassive_id);
            if (!string.IsNullOrEmpty(this.secondPassive_id))
                _output.Write(6, this.secondPassive_id);
            if (!string.IsNullOrEmpty(this.thirdPassive_id))
                _output.Write(7, this.thirdPassive_id);
            if (this.softCurrencyToUpgrade != 0)
                _output.Write(8, this.softCurrencyToUpgrade);
            if (this.timeToUpgradeMsecs != 0L)
                _output.Write(9, this.timeToUpgradeMsecs);
            if (this.xpReward != 0)
                _output.Write(10, this.xpReward);
            if (this.buyingStartsAtThisLevel)
                _output.Write(11, this.buyingStartsAtThisLevel);
            if (!string.IsNullOrEmpty(this.trypticHonor_id))
                _output.Write(12, this.trypticHonor_id);
            if (!string.IsNullOrEmpty(this.trypticSpanner_id))
                _output.Write(13, this.trypticSpanner_id);
        }
    }
}
