/*
 * Holds a shader level-of-detail value and two keyword strings, and moves them to and from a keyed
 * stream through ReadKey and Write. Each field has its own numeric key. Write leaves out any field
 * that is still at its default, so a reader keeps that field's starting value.
 */
namespace com.torvinex.orca.config
{
    using com.torvinex.assets;
    using com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class ShaderGraphicsScalingModule : RakshaItem
    {
        [DefaultValue(0)]
        public int LOD;
        [DefaultValue("")]
        public string enabledKeywords = string.Empty;
        [DefaultValue("")]
        public string disabledKeywords = string.Empty;

        public ShaderGraphicsScalingModule()
        {
        }

        public ShaderGraphicsScalingModule(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Each known key reads one field and returns at once, so only keys 1 to 3 are consumed
            // here and any other key falls through to Skip.
            switch (_key)
            {
                case 1:
                    this.LOD = _input.ReadInt();
                    return;

                case 2:
                    this.enabledKeywords = _input.ReadString();
                    return;

                case 3:
                    this.disabledKeywords = _input.ReadString();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            // A zero LOD or a null or empty keyword string is not written. A fresh instance starts
            // from those same values, so reading into one gives them back.
            if (this.LOD != 0)
            {
                _output.Write(1, this.LOD);
            }
            if (!string.IsNullOrEmpty(this.enabledKeywords))
            {
                _output.Write(2, this.enabledKeywords);
            }
            if (!string.IsNullOrEmpty(this.disabledKeywords))
            {
                _output.Write(3, this.disabledKeywords);
            }
        }
    }
}
