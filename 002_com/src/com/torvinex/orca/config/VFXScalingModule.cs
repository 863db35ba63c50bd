namespace com.torvinex.orca.config
{
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// Quality switches for effects, stored as two optional booleans. A record with both off writes
    /// no fields at all, so it reads back to the same all-false state.
    /// </summary>
    public class VFXScalingModule : RakshaItem
    {
        /// <summary>
        /// Low Lod Effects
        /// </summary>
        [DefaultValue(false)]
        public bool LowLodEffects;
        /// <summary>
        /// Use Colour Correction?
        /// </summary>
        [DefaultValue(false)]
        public bool ColourCorrection;

        /// <summary>
        /// VFXScalingModule constructor.
        /// </summary>
        public VFXScalingModule()
        {
        }

        /// <summary>
        /// VFXScalingModule constructor.
        /// </summary>
        /// <param name="root">Root of the item.</param>
        public VFXScalingModule(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Read a key from the protobuf input stream.
        /// </summary>
        /// <param name="_key">Key read from the stream.</param>
        /// <param name="_input">Protobuf input.</param>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys match the numbers used in Write; an unknown key is skipped rather than failing,
            // so data carrying extra fields still loads.
            switch (_key)
            {
                case 1:
                    LowLodEffects = _input.ReadBool();
                    break;
                case 2:
                    ColourCorrection = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Write the protobuf output stream.
        /// </summary>
        /// <param name="_output">Protobuf output.</param>
        public override void Write(ProtoOutput _output)
        {
            // Only true values are written; false is the field default, so leaving it out reads
            // back as false.
            if (LowLodEffects != false) { _output.Write(1, LowLodEffects); }
            if (ColourCorrection != false) { _output.Write(2, ColourCorrection); }
        }
   }
}
