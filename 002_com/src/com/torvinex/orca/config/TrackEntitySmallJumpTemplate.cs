/*
 * Places one small jump on a track spline. It holds a position along the spline, a lateral
 * percentage, a node id, width and length, an alternative-node flag and the id of a
 * SmallJumpEntityTemplate. ReadKey and Write share keys 1 to 8. Write always emits id and omits
 * every other field at zero, false or empty. The smallJump property resolves the id through
 * GameConfig into a private cache that the base-class check decides when to refresh.
 */
namespace com.torvinex.orca.config
{
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class TrackEntitySmallJumpTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue(0f)]
        public float splinePos;
        [DefaultValue(0f)]
        public float splineLatPercentage;
        [DefaultValue(0)]
        public int splineNodeId;
        [DefaultValue(0f)]
        public float width;
        [DefaultValue(0f)]
        public float length;
        [DefaultValue(false)]
        public bool useAlternativeNextNode;
        /// <summary>
        /// Id resolved by smallJump; empty means none is linked.
        /// </summary>
        [DefaultValue("")]
        public string smallJump_id = string.Empty;
        /// <summary>
        /// Cache for smallJump, set by the getter's lookup or by the setter.
        /// </summary>
        private SmallJumpEntityTemplate _smallJump;

        public TrackEntitySmallJumpTemplate()
        {
        }

        public TrackEntitySmallJumpTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public SmallJumpEntityTemplate smallJump
        {
            get
            {
                // The lookup runs only when the base-class check returns true; otherwise the
                // cached object is returned unchanged.
                if (base._IsPropertyDirty(this._smallJump, this.smallJump_id))
                {
                    this._smallJump = base.GetDb<GameConfig>().GetSmallJumpEntityById(this.smallJump_id);
                }
                return this._smallJump;
            }
            set
            {
                // Null empties the id, so Write leaves out key 8; a non-null value stores its id.
                this.smallJump_id = (value == null) ? string.Empty : value.id;
                this._smallJump = value;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Here useAlternativeNextNode is key 7 and smallJump_id is key 8, the reverse of the
            // obstacle and surface templates, so key numbers must not be copied from those
            // classes.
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
                    this.splineNodeId = _input.ReadInt();
                    return;

                case 5:
                    this.width = _input.ReadFloat();
                    return;

                case 6:
                    this.length = _input.ReadFloat();
                    return;

                case 7:
                    this.useAlternativeNextNode = _input.ReadBool();
                    return;

                case 8:
                    this.smallJump_id = _input.ReadString();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            // id is written unconditionally, even when empty.
            _output.Write(1, this.id);
            // Each float is left out only when it equals zero exactly.
            if (this.splinePos != 0f)
            {
                _output.Write(2, this.splinePos);
            }
            if (this.splineLatPercentage != 0f)
            {
                _output.Write(3, this.splineLatPercentage);
            }
            if (this.splineNodeId != 0)
            {
                _output.Write(4, this.splineNodeId);
            }
            if (this.width != 0f)
            {
                _output.Write(5, this.width);
            }
            if (this.length != 0f)
            {
                _output.Write(6, this.length);
            }
            if (this.useAlternativeNextNode)
            {
                _output.Write(7, this.useAlternativeNextNode);
            }
            if (!string.IsNullOrEmpty(this.smallJump_id))
            {
                _output.Write(8, this.smallJump_id);
            }
        }
    }
}
