namespace com.torvinex.orca.config
{
    using System.ComponentModel;
    using low = JsonFx.Json;
    using raksha;

    /// <summary>
    /// Replacement weapon that applies when the kart is on the given surface type, stored in
    /// WeaponTemplate.alternateWeaponBySurface.
    /// </summary>
    public class WeaponBySurface : RakshaItem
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
                // Looked up again whenever the cached weapon does not match weapon_id.
                if (_IsPropertyDirty(_weapon, weapon_id)) {_weapon = GetDb<GameConfig>().GetWeaponDatabaseById(weapon_id);}
                return _weapon;
            }
            set
            {
                // Setting null stores an empty id, so no weapon field is written.
                weapon_id = value == default(WeaponTemplate) ? string.Empty : value.id;
                _weapon = value;
            }
        }

        /// <summary>
        /// Weapon id
        /// </summary>
        [DefaultValue("")]
        public string weapon_id = string.Empty;
        /// <summary>
        /// Surface Type required to activate this weapon
        /// </summary>
        [DefaultValue(TrackEntitySurfaceType.NA)]
        public TrackEntitySurfaceType surfaceType;

        /// <summary>
        /// WeaponBySurface constructor.
        /// </summary>
        public WeaponBySurface()
        {
        }

        /// <summary>
        /// WeaponBySurface constructor.
        /// </summary>
        /// <param name="root">Root of the item.</param>
        public WeaponBySurface(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Read a key from the protobuf input stream.
        /// </summary>
        /// <param name="_key">Key read from the stream.</param>
        /// <param name="_input">Protobuf input.</param>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    weapon_id = _input.ReadString();
                    break;
                case 2:
                    // The enum is stored as its unsigned value. A number with no matching member
                    // is still cast without a check.
                    surfaceType = (TrackEntitySurfaceType) _input.ReadUint();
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
            if (!string.IsNullOrEmpty(weapon_id)) { _output.Write(1, weapon_id); }
            // NA is the default and is left out. Any other value is written as uint to match the
            // read side.
            if (surfaceType != TrackEntitySurfaceType.NA) { _output.Write(2, (uint) surfaceType); }
        }
   }
}
