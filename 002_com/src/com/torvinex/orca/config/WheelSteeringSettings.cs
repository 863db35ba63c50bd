namespace com.torvinex.orca.config
{
    using System.ComponentModel;
    using low = JsonFx.Json;
    using assets = com.torvinex.assets;
    using raksha;

    /// <summary>
    /// Steering wheel display settings. Scale and rotationMultiplier default to 1, and the arrow is
    /// on by default.
    /// </summary>
    public class WheelSteeringSettings : RakshaItem
    {
        /// <summary>
        /// steering wheel
        /// </summary>
        [DefaultValue("")]
        public string steeringWheel_id = string.Empty;
        /// <summary>
        /// steering wheel scale
        /// </summary>
        [DefaultValue(1f)]
        public float scale = 1f;
        /// <summary>
        /// steering wheel rotation multiplier
        /// </summary>
        [DefaultValue(1f)]
        public float rotationMultiplier = 1f;
        /// <summary>
        /// enables directon arrow
        /// </summary>
        [DefaultValue(true)]
        public bool enableArrow = true;

        /// <summary>
        /// GENERATED: steeringWheel.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public assets::UnityAsset steeringWheel
        { 
            // Looked up by steeringWheel_id on every read.
            get { return GetDb<assets::AssetsConfig>().GetAssetById(steeringWheel_id); }
        }

        /// <summary>
        /// WheelSteeringSettings constructor.
        /// </summary>
        public WheelSteeringSettings()
        {
        }

        /// <summary>
        /// WheelSteeringSettings constructor.
        /// </summary>
        /// <param name="root">Root of the item.</param>
        public WheelSteeringSettings(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Read a key from the protobuf input stream.
        /// </summary>
        /// <param name="_key">Key read from the stream.</param>
        /// <param name="_input">Protobuf input.</param>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys are fixed to the stored data. Unknown keys are skipped.
            switch (_key)
            {
                case 1:
                    steeringWheel_id = _input.ReadString();
                    break;
                case 2:
                    scale = _input.ReadFloat();
                    break;
                case 3:
                    rotationMultiplier = _input.ReadFloat();
                    break;
                case 4:
                    enableArrow = _input.ReadBool();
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
            // Each field is written only when it differs from its initial value. For enableArrow,
            // whose default is true, that means only false is written.
            if (!string.IsNullOrEmpty(steeringWheel_id)) { _output.Write(1, steeringWheel_id); }
            if (scale != 1f) { _output.Write(2, scale); }
            if (rotationMultiplier != 1f) { _output.Write(3, rotationMultiplier); }
            if (enableArrow != true) { _output.Write(4, enableArrow); }
        }
   }
}
