namespace com.torvinex.orca.config
{
    using System.ComponentModel;
    using low = JsonFx.Json;
    using raksha;

    /// <summary>
    /// One weapon entry with a pick weight for each race position, 1 to 8. Referenced from
    /// WeaponBoxTemplate.weapons.
    /// </summary>
    public class WeightedWeaponTemplate : RakshaItem
    {
        private WeaponTemplate _weapon;
        /// <summary>
        /// GENERATED: weapon.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public WeaponTemplate weapon
        {
            get
            {
                // Looked up again when weapon_id differs from the cached weapon.
                if (_IsPropertyDirty(_weapon, weapon_id)) {_weapon = GetDb<GameConfig>().GetWeaponDatabaseById(weapon_id);}
                return _weapon;
            }
            set
            {
                // Null stores an empty id, and Write then leaves key 2 out.
                weapon_id = value == default(WeaponTemplate) ? string.Empty : value.id;
                _weapon = value;
            }
        }

        /// <summary>
        /// id of the item.
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// id of weapon.
        /// </summary>
        [DefaultValue("")]
        public string weapon_id = string.Empty;
        /// <summary>
        /// Weight at position 1.
        /// </summary>
        [DefaultValue(0f)]
        public float pos1Weight;
        /// <summary>
        /// Weight at position 2.
        /// </summary>
        [DefaultValue(0f)]
        public float pos2Weight;
        /// <summary>
        /// Weight at position 3.
        /// </summary>
        [DefaultValue(0f)]
        public float pos3Weight;
        /// <summary>
        /// Weight at position 4.
        /// </summary>
        [DefaultValue(0f)]
        public float pos4Weight;
        /// <summary>
        /// Weight at position 5.
        /// </summary>
        [DefaultValue(0f)]
        public float pos5Weight;
        /// <summary>
        /// Weight at position 6.
        /// </summary>
        [DefaultValue(0f)]
        public float pos6Weight;
        /// <summary>
        /// Weight at position 7.
        /// </summary>
        [DefaultValue(0f)]
        public float pos7Weight;
        /// <summary>
        /// Weight at position 8.
        /// </summary>
        [DefaultValue(0f)]
        public float pos8Weight;

        /// <summary>
        /// WeightedWeaponTemplate constructor.
        /// </summary>
        public WeightedWeaponTemplate()
        {
        }

        /// <summary>
        /// WeightedWeaponTemplate constructor.
        /// </summary>
        /// <param name="root">Root of the item.</param>
        public WeightedWeaponTemplate(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Read a key from the protobuf input stream.
        /// </summary>
        /// <param name="_key">Key read from the stream.</param>
        /// <param name="_input">Protobuf input.</param>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys 3 to 10 map to positions 1 to 8, so key = position + 2. For example, position 5
            // is key 7.
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    weapon_id = _input.ReadString();
                    break;
                case 3:
                    pos1Weight = _input.ReadFloat();
                    break;
                case 4:
                    pos2Weight = _input.ReadFloat();
                    break;
                case 5:
                    pos3Weight = _input.ReadFloat();
                    break;
                case 6:
                    pos4Weight = _input.ReadFloat();
                    break;
                case 7:
                    pos5Weight = _input.ReadFloat();
                    break;
                case 8:
                    pos6Weight = _input.ReadFloat();
                    break;
                case 9:
                    pos7Weight = _input.ReadFloat();
                    break;
                case 10:
                    pos8Weight = _input.ReadFloat();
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
            // id is always written. A weight of zero is left out and reads back as 0.
            _output.Write(1, id);
            if (!string.IsNullOrEmpty(weapon_id)) { _output.Write(2, weapon_id); }
            if (pos1Weight != 0f) { _output.Write(3, pos1Weight); }
            if (pos2Weight != 0f) { _output.Write(4, pos2Weight); }
            if (pos3Weight != 0f) { _output.Write(5, pos3Weight); }
            if (pos4Weight != 0f) { _output.Write(6, pos4Weight); }
            if (pos5Weight != 0f) { _output.Write(7, pos5Weight); }
            if (pos6Weight != 0f) { _output.Write(8, pos6Weight); }
            if (pos7Weight != 0f) { _output.Write(9, pos7Weight); }
            if (pos8Weight != 0f) { _output.Write(10, pos8Weight); }
        }
   }
}
