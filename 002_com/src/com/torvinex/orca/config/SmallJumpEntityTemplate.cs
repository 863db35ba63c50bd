/*
 * Links a small-jump entry id to a prefab id and serialises both strings under keys 1 and 2. Write
 * always emits id and drops a null or empty prefab_id, which a reader then leaves as the empty
 * string. The prefab property turns prefab_id into an asset through AssetsConfig.
 */
namespace com.torvinex.orca.config
{
    using com.torvinex.assets;
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class SmallJumpEntityTemplate : RakshaItem
    {
        public string id = string.Empty;
        [DefaultValue("")]
        public string prefab_id = string.Empty;

        public SmallJumpEntityTemplate()
        {
        }

        public SmallJumpEntityTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public UnityAsset prefab
        {
            get
            {
                // No cache: each call queries AssetsConfig with the current prefab_id.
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
        }
    }
}
