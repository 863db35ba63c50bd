namespace com.torvinex.orca.config
{
    using System.ComponentModel;
    using low = JsonFx.Json;
    using assets = com.torvinex.assets;
    using raksha;

    /// <summary>
    /// Pickup box record. It links to weighted weapon picks by id, and to alternate boxes for pro
    /// mode and the first lap.
    /// </summary>
    public class WeaponBoxTemplate : RakshaItem
    {
        /// <summary>
        /// id of the item.
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// prefab to use.
        /// </summary>
        [DefaultValue("")]
        public string prefab_id = string.Empty;
        /// <summary>
        /// Weapons list.
        /// </summary>
        public string[] weapons_id = new string[0];
        /// <summary>
        /// Size of the weapon (m)
        /// </summary>
        [DefaultValue(0f)]
        public float size;
        /// <summary>
        /// Pickup. Sfx event to play when fetching an item.
        /// </summary>
        [DefaultValue("")]
        public string pickupSfx = string.Empty;
        /// <summary>
        /// Alternate version of this weapon box used when pro mode is on.
        /// </summary>
        [DefaultValue("")]
        public string proModeAlternate_id = string.Empty;
        /// <summary>
        /// Alternate version of this weapon box used on the first lap.
        /// </summary>
        [DefaultValue("")]
        public string firstLapAlternate_id = string.Empty;
        /// <summary>
        /// Time between being picked up and being spawned again
        /// </summary>
        [DefaultValue(0f)]
        public float respawnTime;

        /// <summary>
        /// GENERATED: prefab.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public assets::UnityAsset prefab
        { 
            // Not cached: every read looks the asset up again by prefab_id.
            get { return GetDb<assets::AssetsConfig>().GetAssetById(prefab_id); }
        }

        private WeightedWeaponTemplate[] _weapons;
        /// <summary>
        /// GENERATED: weapons.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public WeightedWeaponTemplate[] weapons
        {
            get
            {
                // Resolved once and then cached. Later edits to weapons_id made directly are not
                // seen until the cache is cleared; setting the property keeps both in step.
                if (_weapons == null) {_weapons = GetDb<GameConfig>().GetWeightedWeaponDatabaseList(weapons_id);}
                return _weapons;
            }
            set
            {
                // Ids are taken from the given entries so the stored list matches what was
                // assigned.
                weapons_id = _GetListIds<WeightedWeaponTemplate>(value, o => o.id);
                _weapons = value;
            }
        }

        private WeaponBoxTemplate _proModeAlternate;
        /// <summary>
        /// GENERATED: proModeAlternate.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public WeaponBoxTemplate proModeAlternate
        {
            get
            {
                // Looks the record up again whenever the cached record no longer matches
                // proModeAlternate_id, so editing the id field directly is picked up.
                if (_IsPropertyDirty(_proModeAlternate, proModeAlternate_id)) {_proModeAlternate = GetDb<GameConfig>().GetWeaponBoxDatabaseById(proModeAlternate_id);}
                return _proModeAlternate;
            }
            set
            {
                // A null record is stored as an empty id, which Write then leaves out.
                proModeAlternate_id = value == default(WeaponBoxTemplate) ? string.Empty : value.id;
                _proModeAlternate = value;
            }
        }

        private WeaponBoxTemplate _firstLapAlternate;
        /// <summary>
        /// GENERATED: firstLapAlternate.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public WeaponBoxTemplate firstLapAlternate
        {
            get
            {
                // Same rule as proModeAlternate: it is fetched again when the id and the cached
                // record disagree.
                if (_IsPropertyDirty(_firstLapAlternate, firstLapAlternate_id)) {_firstLapAlternate = GetDb<GameConfig>().GetWeaponBoxDatabaseById(firstLapAlternate_id);}
                return _firstLapAlternate;
            }
            set
            {
                // Null clears the link by storing an empty id.
                firstLapAlternate_id = value == default(WeaponBoxTemplate) ? string.Empty : value.id;
                _firstLapAlternate = value;
            }
        }

        /// <summary>
        /// WeaponBoxTemplate constructor.
        /// </summary>
        public WeaponBoxTemplate()
        {
        }

        /// <summary>
        /// WeaponBoxTemplate constructor.
        /// </summary>
        /// <param name="root">Root of the item.</param>
        public WeaponBoxTemplate(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Read a key from the protobuf input stream.
        /// </summary>
        /// <param name="_key">Key read from the stream.</param>
        /// <param name="_input">Protobuf input.</param>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Field numbers must stay as they are; changing one would make existing data load into
            // the wrong field. Unknown keys are skipped.
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    prefab_id = _input.ReadString();
                    break;
                case 3:
                    weapons_id = _input.ReadStrings();
                    break;
                case 4:
                    size = _input.ReadFloat();
                    break;
                case 5:
                    pickupSfx = _input.ReadString();
                    break;
                case 6:
                    proModeAlternate_id = _input.ReadString();
                    break;
                case 7:
                    firstLapAlternate_id = _input.ReadString();
                    break;
                case 8:
                    respawnTime = _input.ReadFloat();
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
            // id and the weapons list are always written, even when empty. The other fields are
            // left out when they hold their default.
            _output.Write(1, id);
            if (!string.IsNullOrEmpty(prefab_id)) { _output.Write(2, prefab_id); }
            _output.Write(3, weapons_id);
            // A size of zero is not written and reads back as the field default of 0.
            if (size != 0f) { _output.Write(4, size); }
            if (!string.IsNullOrEmpty(pickupSfx)) { _output.Write(5, pickupSfx); }
            if (!string.IsNullOrEmpty(proModeAlternate_id)) { _output.Write(6, proModeAlternate_id); }
            if (!string.IsNullOrEmpty(firstLapAlternate_id)) { _output.Write(7, firstLapAlternate_id); }
            if (respawnTime != 0f) { _output.Write(8, respawnTime); }
        }
   }
}
