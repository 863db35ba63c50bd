/*
 * Places one surface patch on a track spline. It holds a position along the spline, a lateral
 * percentage, a node id, width and length, the id of a SurfaceEntityTemplate and an
 * alternative-node flag. ReadKey and Write share keys 1 to 8. Write always emits id and omits
 * other fields when they are zero, false or empty. The surfaceEntity property resolves the id
 * through GameConfig into a private cache, and its setter keeps id and cache in step.
 */
namespace com.torvinex.orca.config
{
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class TrackEntitySurfaceTemplate : RakshaItem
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
        /// <summary>
        /// Id resolved by surfaceEntity; empty means no surface entity is linked.
        /// </summary>
        [DefaultValue("")]
        public string surfaceEntity_id = string.Empty;
        /// <summary>
        /// Cache for surfaceEntity, filled by the getter's lookup or by the setter.
        /// </summary>
        private SurfaceEntityTemplate _surfaceEntity;
        [DefaultValue(false)]
        public bool useAlternativeNextNode;

        public TrackEntitySurfaceTemplate()
        {
        }

        public TrackEntitySurfaceTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public SurfaceEntityTemplate surfaceEntity
        {
            get
            {
                // The lookup runs only when the base-class check returns true; otherwise the
                // earlier object is returned.
                if (base._IsPropertyDirty(this._surfaceEntity, this.surfaceEntity_id))
                {
                    this._surfaceEntity = base.GetDb<GameConfig>().GetSurfaceEntityById(this.surfaceEntity_id);
                }
                return this._surfaceEntity;
            }
            set
            {
                // Null empties the id, which Write then omits under key 7.
                this.surfaceEntity_id = (value == null) ? string.Empty : value.id;
                this._surfaceEntity = value;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys follow declaration order, with surfaceEntity_id at 7 and useAlternativeNextNode
            // at 8.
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
                    this.surfaceEntity_id = _input.ReadString();
                    return;

                case 8:
                    this.useAlternativeNextNode = _input.ReadBool();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            // id goes out first with no default check.
            _output.Write(1, this.id);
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
            // A null or empty surface id is not written.
            if (!string.IsNullOrEmpty(this.surfaceEntity_id))
            {
                _output.Write(7, this.surfaceEntity_id);
            }
            if (this.useAlternativeNextNode)
            {
                _output.Write(8, this.useAlternativeNextNode);
            }
        }
    }
}
