/*
 * Places one speed boost on a track spline. It holds a position along the spline, a lateral
 * percentage, a node id, an alternative-node flag and the id of a SpeedBoostTemplate. Unlike the
 * other placement templates it stores no width or length. ReadKey and Write share keys 1 to 6.
 * Write always emits id and omits other fields at zero, false or empty. The speedBoost property
 * resolves the id through GameConfig and caches the result.
 */
namespace com.torvinex.orca.config
{
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class TrackEntitySpeedBoostTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue(0f)]
        public float splinePos;
        [DefaultValue(0f)]
        public float splineLatPercentage;
        /// <summary>
        /// Carried under key 4, before splineNodeId and useAlternativeNextNode, which take keys 5
        /// and 6.
        /// </summary>
        [DefaultValue("")]
        public string speedBoost_id = string.Empty;
        /// <summary>
        /// Cache for speedBoost, filled by the getter's lookup or by the setter.
        /// </summary>
        private SpeedBoostTemplate _speedBoost;
        [DefaultValue(0)]
        public int splineNodeId;
        [DefaultValue(false)]
        public bool useAlternativeNextNode;

        public TrackEntitySpeedBoostTemplate()
        {
        }

        public TrackEntitySpeedBoostTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public SpeedBoostTemplate speedBoost
        {
            get
            {
                // Re-fetched from GameConfig only when the base-class check on cache and id
                // returns true.
                if (base._IsPropertyDirty(this._speedBoost, this.speedBoost_id))
                {
                    this._speedBoost = base.GetDb<GameConfig>().GetSpeedBoostDatabaseById(this.speedBoost_id);
                }
                return this._speedBoost;
            }
            set
            {
                // Assigning null clears both id and cache, and the empty id is then not written.
                this.speedBoost_id = (value == null) ? string.Empty : value.id;
                this._speedBoost = value;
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
                    this.splinePos = _input.ReadFloat();
                    return;

                case 3:
                    this.splineLatPercentage = _input.ReadFloat();
                    return;

                case 4:
                    this.speedBoost_id = _input.ReadString();
                    return;

                case 5:
                    this.splineNodeId = _input.ReadInt();
                    return;

                case 6:
                    this.useAlternativeNextNode = _input.ReadBool();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.id);
            if (this.splinePos != 0f)
            {
                _output.Write(2, this.splinePos);
            }
            if (this.splineLatPercentage != 0f)
            {
                _output.Write(3, this.splineLatPercentage);
            }
            // An empty or null id is not written, so a reader keeps the empty string the field
            // starts with.
            if (!string.IsNullOrEmpty(this.speedBoost_id))
            {
                _output.Write(4, this.speedBoost_id);
            }
            if (this.splineNodeId != 0)
            {
                _output.Write(5, this.splineNodeId);
            }
            if (this.useAlternativeNextNode)
            {
                _output.Write(6, this.useAlternativeNextNode);
            }
        }
    }
}
