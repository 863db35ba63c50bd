/*
 * Places one obstacle on a track spline. It holds a position along the spline, a lateral
 * percentage, a node id, footprint and hit sizes, side-to-side motion settings and a reference to
 * the ObstacleTemplate to use. ReadKey and Write share keys 1 to 13. Write always emits id and
 * omits every other field at zero, false or empty. The obstacle property resolves obstacle_id
 * through GameConfig into a private cache, and its setter keeps id and cache in step.
 */
namespace com.torvinex.orca.config
{
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class TrackEntityObstacleTemplate : RakshaItem
    {
        public string id = string.Empty;
        /// <summary>
        /// No range checks are made on these spline values; any float read is stored as is.
        /// </summary>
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
        [DefaultValue("")]
        public string obstacle_id = string.Empty;
        /// <summary>
        /// Cache for obstacle, filled by the getter's lookup or by the setter.
        /// </summary>
        private ObstacleTemplate _obstacle;
        [DefaultValue(false)]
        public bool useAlternativeNextNode;
        /// <summary>
        /// Kept separate from width and length and carried under keys 9 and 10.
        /// </summary>
        [DefaultValue(0f)]
        public float hitWidth;
        [DefaultValue(0f)]
        public float hitLength;
        /// <summary>
        /// The three lateral-move fields use keys 11 to 13, and Write omits each of them at zero or
        /// false.
        /// </summary>
        [DefaultValue(0f)]
        public float latMoveDist;
        [DefaultValue(0f)]
        public float latMoveTime;
        [DefaultValue(false)]
        public bool latMoveBounce;

        public TrackEntityObstacleTemplate()
        {
        }

        public TrackEntityObstacleTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public ObstacleTemplate obstacle
        {
            get
            {
                // When the check returns false, the previously cached object is returned without a
                // new lookup.
                if (base._IsPropertyDirty(this._obstacle, this.obstacle_id))
                {
                    this._obstacle = base.GetDb<GameConfig>().GetObstacleById(this.obstacle_id);
                }
                return this._obstacle;
            }
            set
            {
                // Assigning null empties obstacle_id, so Write leaves key 7 out.
                this.obstacle_id = (value == null) ? string.Empty : value.id;
                this._obstacle = value;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys here follow declaration order one to one, from id at 1 to latMoveBounce at 13.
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
                    this.obstacle_id = _input.ReadString();
                    return;

                case 8:
                    this.useAlternativeNextNode = _input.ReadBool();
                    return;

                case 9:
                    this.hitWidth = _input.ReadFloat();
                    return;

                case 10:
                    this.hitLength = _input.ReadFloat();
                    return;

                case 11:
                    this.latMoveDist = _input.ReadFloat();
                    return;

                case 12:
                    this.latMoveTime = _input.ReadFloat();
                    return;

                case 13:
                    this.latMoveBounce = _input.ReadBool();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.id);
            // The test is an exact float compare, so -0f is left out too, because it compares
            // equal to 0f.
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
            if (!string.IsNullOrEmpty(this.obstacle_id))
            {
                _output.Write(7, this.obstacle_id);
            }
            // Booleans are written only when true, so false is what a reader keeps when the key is
            // absent.
            if (this.useAlternativeNextNode)
            {
                _output.Write(8, this.useAlternativeNextNode);
            }
            if (this.hitWidth != 0f)
            {
                _output.Write(9, this.hitWidth);
            }
            if (this.hitLength != 0f)
            {
                _output.Write(10, this.hitLength);
            }
            if (this.latMoveDist != 0f)
            {
                _output.Write(11, this.latMoveDist);
            }
            if (this.latMoveTime != 0f)
            {
                _output.Write(12, this.latMoveTime);
            }
            if (this.latMoveBounce)
            {
                _output.Write(13, this.latMoveBounce);
            }
        }
    }
}
