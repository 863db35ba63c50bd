/*
 * Pairs a surface entity id with a prefab id and a surface type. The prefab property resolves
 * prefab_id through AssetsConfig on every read. Serialisation uses keys 1 to 3, and surfaceType
 * travels as an unsigned integer cast from the enum. An NA type or an empty prefab id is not
 * written.
 */
namespace com.torvinex.orca.config
{
    using com.torvinex.assets;
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class SurfaceEntityTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string prefab_id = string.Empty;
        [DefaultValue(TrackEntitySurfaceType.NA)]
        public TrackEntitySurfaceType surfaceType;

        public SurfaceEntityTemplate()
        {
        }

        public SurfaceEntityTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public UnityAsset prefab
        {
            get
            {
                return base.GetDb<AssetsConfig>().GetAssetById(this.prefab_id);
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
                    this.prefab_id = _input.ReadString();
                    return;

                case 3:
                    // A C# enum cast keeps any number, whether or not it matches a named member,
                    // so whatever value arrives is stored.
                    this.surfaceType = (TrackEntitySurfaceType) _input.ReadUint();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.prefab_id))
            {
                _output.Write(2, this.prefab_id);
            }
            // An NA surface type is left out of the stream, so the reader keeps whatever value the
            // field starts with.
            if (this.surfaceType != TrackEntitySurfaceType.NA)
            {
                _output.Write(3, (uint) this.surfaceType);
            }
        }
    }
}
