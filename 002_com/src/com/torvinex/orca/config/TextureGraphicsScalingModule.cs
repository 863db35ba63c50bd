/*
 * Holds two texture quality settings, an anisotropic filtering flag and a largest-mip number, and
 * reads and writes them under keys 1 and 2. Write omits false and 0, which are the values a new
 * instance starts with.
 */
namespace com.torvinex.orca.config
{
    using com.torvinex.assets;
    using com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class TextureGraphicsScalingModule : RakshaItem
    {
        [DefaultValue(false)]
        public bool anisoFilteringEnabled;
        [DefaultValue(0)]
        public int largestMipToUse;

        public TextureGraphicsScalingModule()
        {
        }

        public TextureGraphicsScalingModule(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.anisoFilteringEnabled = _input.ReadBool();
                    return;

                case 2:
                    this.largestMipToUse = _input.ReadInt();
                    return;
            }
            _input.Skip();
        }

        /// <summary>
        /// There is no id field, so a module left at its defaults writes nothing at all.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (this.anisoFilteringEnabled)
            {
                _output.Write(1, this.anisoFilteringEnabled);
            }
            if (this.largestMipToUse != 0)
            {
                _output.Write(2, this.largestMipToUse);
            }
        }
    }
}
