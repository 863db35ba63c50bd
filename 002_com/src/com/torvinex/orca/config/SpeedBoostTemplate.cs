/*
 * Holds a speed boost's id, an asset string and a width and length, serialised under keys 1 to 4.
 * Write always emits id and skips an empty asset or a zero size. Unlike the entity templates
 * beside it, asset is a plain string with no property that resolves it to an object.
 */
namespace com.torvinex.orca.config
{
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class SpeedBoostTemplate : RakshaItem
    {
        /// <summary>
        /// Width and length use keys 3 and 4 even though they are declared before id and asset.
        /// </summary>
        [DefaultValue(0f)]
        public float width;
        [DefaultValue(0f)]
        public float length;
        public string id = string.Empty;
        [DefaultValue("")]
        public string asset = string.Empty;

        public SpeedBoostTemplate()
        {
        }

        public SpeedBoostTemplate(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    return;

                case 2:
                    this.asset = _input.ReadString();
                    return;

                case 3:
                    this.width = _input.ReadFloat();
                    return;

                case 4:
                    this.length = _input.ReadFloat();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.id);
            if (!string.IsNullOrEmpty(this.asset))
            {
                _output.Write(2, this.asset);
            }
            // The float test is exact, so only a width of exactly zero is left out and any tiny
            // nonzero value is still written.
            if (this.width != 0f)
            {
                _output.Write(3, this.width);
            }
            if (this.length != 0f)
            {
                _output.Write(4, this.length);
            }
        }
    }
}
