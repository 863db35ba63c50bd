/*
 * Describes a set of buffs tied to the start line: a throttle time window, a list of buff ids and
 * one visuals id. The buffs and visuals properties turn those ids into BuffTemplate and
 * KartViewEventTemplate objects from GameConfig and keep them in private caches. Their setters
 * write the ids back, so Write, which uses only the id fields, matches whatever was assigned.
 */
namespace com.torvinex.orca.config
{
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;
    using System.Linq;

    public class StartLineBuffTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue(0f)]
        public float throttleTimeMin;
        [DefaultValue(0f)]
        public float throttleTimeMax;
        /// <summary>
        /// Starts as an empty array rather than null, so both the getter lookup and Write get a
        /// real array.
        /// </summary>
        public string[] buffs_id = new string[0];
        /// <summary>
        /// Cache for buffs; null means no lookup has been done yet.
        /// </summary>
        private BuffTemplate[] _buffs;
        [DefaultValue("")]
        public string visuals_id = string.Empty;
        private KartViewEventTemplate _visuals;

        public StartLineBuffTemplate()
        {
        }

        public StartLineBuffTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public BuffTemplate[] buffs
        {
            get
            {
                // The lookup runs only while the cache is null. Once it is filled, a later change
                // to buffs_id, including one made by ReadKey, does not reach this property;
                // assigning through the setter updates both.
                if (this._buffs == null)
                {
                    this._buffs = base.GetDb<GameConfig>().GetBuffDatabaseList(this.buffs_id);
                }
                return this._buffs;
            }
            set
            {
                // Derives buffs_id from each template's id through the base helper, then keeps the
                // given array as the cache.
                this.buffs_id = base._GetListIds<BuffTemplate>(value, o => o.id);
                this._buffs = value;
            }
        }

        [JsonIgnore]
        public KartViewEventTemplate visuals
        {
            get
            {
                // Unlike buffs, visuals looks up again whenever the base-class check on cache and
                // id returns true.
                if (base._IsPropertyDirty(this._visuals, this.visuals_id))
                {
                    this._visuals = base.GetDb<GameConfig>().GetKartViewEventDatabaseById(this.visuals_id);
                }
                return this._visuals;
            }
            set
            {
                // Assigning null empties the id, which Write then omits.
                this.visuals_id = (value == null) ? string.Empty : value.id;
                this._visuals = value;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    return;

                case 2:
                    this.throttleTimeMin = _input.ReadFloat();
                    return;

                case 3:
                    this.throttleTimeMax = _input.ReadFloat();
                    return;

                case 4:
                    // One read replaces the whole id array.
                    this.buffs_id = _input.ReadStrings();
                    return;

                case 5:
                    this.visuals_id = _input.ReadString();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.id);
            if (this.throttleTimeMin != 0f)
            {
                _output.Write(2, this.throttleTimeMin);
            }
            if (this.throttleTimeMax != 0f)
            {
                _output.Write(3, this.throttleTimeMax);
            }
            // Written with no emptiness check, unlike the fields around it, so an empty list still
            // goes to the output.
            _output.Write(4, this.buffs_id);
            if (!string.IsNullOrEmpty(this.visuals_id))
            {
                _output.Write(5, this.visuals_id);
            }
        }
    }
}
