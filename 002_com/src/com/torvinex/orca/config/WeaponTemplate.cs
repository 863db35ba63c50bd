namespace com.torvinex.orca.config
{
    using System.ComponentModel;
    using low = JsonFx.Json;
    using assets = com.torvinex.assets;
    using sharedlang = com.torvinex.sharedlang;
    using raksha;

    /// <summary>
    /// Weapon record. Linked buffs, visuals, sub-weapons and the impact-spawned weapon are stored
    /// as ids and resolved through GameConfig; assets and the name go through their own configs.
    /// </summary>
    public class WeaponTemplate : RakshaItem
    {
        /// <summary>
        /// id of the item.
        /// </summary>
        public string id = string.Empty;
        /// <summary>
        /// Total time that the buff lasts. After that it is removed.
        /// </summary>
        [DefaultValue(0f)]
        public float time;
        /// <summary>
        /// Buffs to apply
        /// </summary>
        public string[] buffs_id = new string[0];
        /// <summary>
        /// Weapon Type: Self, global, etc.
        /// </summary>
        [DefaultValue(WeaponType.Self)]
        public WeaponType weaponType;
        /// <summary>
        /// maximum range this weapon can reach
        /// </summary>
        [DefaultValue(100f)]
        public float maxRange = 100f;
        /// <summary>
        /// minimum range this weapon can reach
        /// </summary>
        [DefaultValue(5f)]
        public float minRange = 5f;
        /// <summary>
        /// prefab to instantiate on weapon usage
        /// </summary>
        [DefaultValue("")]
        public string prefab_id = string.Empty;
        /// <summary>
        /// sound to play on weapon usage
        /// </summary>
        [DefaultValue("")]
        public string launchSfx = string.Empty;
        /// <summary>
        /// sound to play on weapon impact
        /// </summary>
        [DefaultValue("")]
        public string impactSfx = string.Empty;
        /// <summary>
        /// Visuals to enable
        /// </summary>
        [DefaultValue("")]
        public string visualsOnApply_id = string.Empty;
        /// <summary>
        /// Visuals to enable
        /// </summary>
        [DefaultValue("")]
        public string visualsOnFire_id = string.Empty;
        /// <summary>
        /// Optional Icon to be displayed on User HUD
        /// </summary>
        [DefaultValue("")]
        public string icon_id = string.Empty;
        /// <summary>
        /// Display in user hand.
        /// </summary>
        [DefaultValue("")]
        public string heldPrefab_id = string.Empty;
        /// <summary>
        /// name of the weapon to display after weapon usage
        /// </summary>
        [DefaultValue("")]
        public string name_id = string.Empty;
        /// <summary>
        /// size of the asset
        /// </summary>
        [DefaultValue(0f)]
        public float size;
        /// <summary>
        /// buffs to apply on weapon usage
        /// </summary>
        public string[] casterBuffsOnFire_id = new string[0];
        /// <summary>
        /// buffs to apply on weapon hit
        /// </summary>
        public string[] casterBuffsOnHit_id = new string[0];
        /// <summary>
        /// buffs to apply on caster when shielded
        /// </summary>
        public string[] casterBuffsOnShielded_id = new string[0];
        /// <summary>
        /// How this weapon impacts
        /// </summary>
        [DefaultValue(WeaponHitType.Direct)]
        public WeaponHitType impactType;
        /// <summary>
        /// offset between the hit and the area effect (used only if impactType is Area)
        /// </summary>
        [DefaultValue(0f)]
        public float areaOffset;
        /// <summary>
        /// area of effect radius (used only if impactType is Area)
        /// </summary>
        [DefaultValue(0f)]
        public float areaRadius;
        /// <summary>
        /// area of effect duration (used only if impactType is Area)
        /// </summary>
        [DefaultValue(0f)]
        public float areaTime;
        /// <summary>
        /// weapon to spawn on weapon impact
        /// </summary>
        [DefaultValue("")]
        public string spawnWeaponOnImpact_id = string.Empty;
        /// <summary>
        /// offset to apply on the spawned weapon. ex: move the spawned weapon backwards on the caster.
        /// </summary>
        [DefaultValue(0f)]
        public float spawnedWeaponOnImpactOffset;
        /// <summary>
        /// alternate weapon id to use if current surface is on bridge track.
        /// </summary>
        public WeaponBySurface[] alternateWeaponBySurface = new WeaponBySurface[0];
        /// <summary>
        /// How this weapon should behave if it hit the track (only valid for "Track" weapon type).
        /// </summary>
        [DefaultValue(TrackWeaponBehaviour.Still)]
        public TrackWeaponBehaviour trackWeaponBehaviour;
        /// <summary>
        /// Scuttle speed for the weapons (Used only for "Track" weapon type - ScuttleForward behaviour).
        /// </summary>
        [DefaultValue(0f)]
        public float scuttleSpeed;
        /// <summary>
        /// scale of the asset
        /// </summary>
        [DefaultValue(1f)]
        public float scaleAsset = 1f;
        /// <summary>
        /// scale of the area effect, use only if "impactType" is "Area"
        /// </summary>
        [DefaultValue(1f)]
        public float scaleAoe = 1f;
        /// <summary>
        /// If true the weapon is not used and the opponent's weapon is stolen (and not activated). Only valid for direct weapon.
        /// </summary>
        [DefaultValue(false)]
        public bool stealWeapon;
        /// <summary>
        /// Range for generating random lateral offset values
        /// </summary>
        [DefaultValue(0f)]
        public float lateralOffsetRange;
        /// <summary>
        /// Number of weapons spawned per target
        /// </summary>
        [DefaultValue(1)]
        public int numSpawnedPerTarget = 1;
        /// <summary>
        /// Number of shots a weapon has
        /// </summary>
        [DefaultValue(1)]
        public int ammoQty = 1;
        /// <summary>
        /// Number of karts a guided can target
        /// </summary>
        [DefaultValue(1)]
        public int guidedTargetCount = 1;
        /// <summary>
        /// List of one or more weapons to be used by a compund weapon
        /// </summary>
        public string[] subWeapons_id = new string[0];
        /// <summary>
        /// Lateral offset the weapon will be spawn with. Used for missle
        /// </summary>
        [DefaultValue(0f)]
        public float lateralOffset;
        /// <summary>
        /// If true lateral offset will choose to spawn randomly from left or right.
        /// </summary>
        [DefaultValue(false)]
        public bool lateralFromCentre;
        /// <summary>
        /// If true, spawn it as child so it will move along with caster. Used for missile or miner
        /// </summary>
        [DefaultValue(false)]
        public bool followSpline;
        /// <summary>
        /// pickup item attached to weapon
        /// </summary>
        [DefaultValue("")]
        public string misfirePrefab_id = string.Empty;
        /// <summary>
        /// Used for scuttle forward. If true, ToF is divided by caster speed to get slow down bump zone.
        /// </summary>
        [DefaultValue(false)]
        public bool multOffsetBySource;
        /// <summary>
        /// Used for scuttle forward. If true, ToF is divided by target speed to get slow down bump zone.
        /// </summary>
        [DefaultValue(false)]
        public bool multOffsetByTarget;

        /// <summary>
        /// GENERATED: prefab.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public assets::UnityAsset prefab
        { 
            // Each read looks the asset up again; nothing is cached.
            get { return GetDb<assets::AssetsConfig>().GetAssetById(prefab_id); }
        }

        private BuffTemplate[] _buffs;
        /// <summary>
        /// GENERATED: buffs.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public BuffTemplate[] buffs
        {
            get
            {
                // Cached on first read and kept while it is non-null, so later direct changes to
                // buffs_id are not seen.
                if (_buffs == null) {_buffs = GetDb<GameConfig>().GetBuffDatabaseList(buffs_id);}
                return _buffs;
            }
            set
            {
                // Keeps buffs_id in step with the assigned records.
                buffs_id = _GetListIds<BuffTemplate>(value, o => o.id);
                _buffs = value;
            }
        }

        private KartViewEventTemplate _visualsOnApply;
        /// <summary>
        /// GENERATED: visualsOnApply.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public KartViewEventTemplate visualsOnApply
        {
            get
            {
                // Looked up again when the cached event and visualsOnApply_id disagree.
                if (_IsPropertyDirty(_visualsOnApply, visualsOnApply_id)) {_visualsOnApply = GetDb<GameConfig>().GetKartViewEventDatabaseById(visualsOnApply_id);}
                return _visualsOnApply;
            }
            set
            {
                // Null maps to an empty id, which Write leaves out.
                visualsOnApply_id = value == default(KartViewEventTemplate) ? string.Empty : value.id;
                _visualsOnApply = value;
            }
        }

        private KartViewEventTemplate _visualsOnFire;
        /// <summary>
        /// GENERATED: visualsOnFire.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public KartViewEventTemplate visualsOnFire
        {
            get
            {
                // Looked up again when the cached event and visualsOnFire_id disagree.
                if (_IsPropertyDirty(_visualsOnFire, visualsOnFire_id)) {_visualsOnFire = GetDb<GameConfig>().GetKartViewEventDatabaseById(visualsOnFire_id);}
                return _visualsOnFire;
            }
            set
            {
                // Null maps to an empty id, which Write leaves out.
                visualsOnFire_id = value == default(KartViewEventTemplate) ? string.Empty : value.id;
                _visualsOnFire = value;
            }
        }

        /// <summary>
        /// GENERATED: icon.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public assets::UnityAsset icon
        { 
            // Looked up on every read.
            get { return GetDb<assets::AssetsConfig>().GetAssetById(icon_id); }
        }

        /// <summary>
        /// GENERATED: heldPrefab.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public assets::UnityAsset heldPrefab
        { 
            // Looked up on every read.
            get { return GetDb<assets::AssetsConfig>().GetAssetById(heldPrefab_id); }
        }

        /// <summary>
        /// GENERATED: name.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public sharedlang::Translation name
        { 
            // The translation is looked up by name_id on every read.
            get { return GetDb<sharedlang::LangConfig>().GetTranslationById(name_id); }
        }

        private BuffTemplate[] _casterBuffsOnFire;
        /// <summary>
        /// GENERATED: casterBuffsOnFire.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public BuffTemplate[] casterBuffsOnFire
        {
            get
            {
                // Cached after the first lookup. Direct edits to the id array are not picked up
                // while the cache is set.
                if (_casterBuffsOnFire == null) {_casterBuffsOnFire = GetDb<GameConfig>().GetBuffDatabaseList(casterBuffsOnFire_id);}
                return _casterBuffsOnFire;
            }
            set
            {
                // Ids come from the assigned records.
                casterBuffsOnFire_id = _GetListIds<BuffTemplate>(value, o => o.id);
                _casterBuffsOnFire = value;
            }
        }

        private BuffTemplate[] _casterBuffsOnHit;
        /// <summary>
        /// GENERATED: casterBuffsOnHit.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public BuffTemplate[] casterBuffsOnHit
        {
            get
            {
                // Cached after the first lookup, like casterBuffsOnFire.
                if (_casterBuffsOnHit == null) {_casterBuffsOnHit = GetDb<GameConfig>().GetBuffDatabaseList(casterBuffsOnHit_id);}
                return _casterBuffsOnHit;
            }
            set
            {
                // Ids come from the assigned records.
                casterBuffsOnHit_id = _GetListIds<BuffTemplate>(value, o => o.id);
                _casterBuffsOnHit = value;
            }
        }

        private BuffTemplate[] _casterBuffsOnShielded;
        /// <summary>
        /// GENERATED: casterBuffsOnShielded.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public BuffTemplate[] casterBuffsOnShielded
        {
            get
            {
                // Cached after the first lookup, like casterBuffsOnFire.
                if (_casterBuffsOnShielded == null) {_casterBuffsOnShielded = GetDb<GameConfig>().GetBuffDatabaseList(casterBuffsOnShielded_id);}
                return _casterBuffsOnShielded;
            }
            set
            {
                // Ids come from the assigned records.
                casterBuffsOnShielded_id = _GetListIds<BuffTemplate>(value, o => o.id);
                _casterBuffsOnShielded = value;
            }
        }

        private WeaponTemplate _spawnWeaponOnImpact;
        /// <summary>
        /// GENERATED: spawnWeaponOnImpact.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public WeaponTemplate spawnWeaponOnImpact
        {
            get
            {
                // Looked up again whenever spawnWeaponOnImpact_id changes. This may point back to
                // a WeaponTemplate, so chains of spawned weapons are possible.
                if (_IsPropertyDirty(_spawnWeaponOnImpact, spawnWeaponOnImpact_id)) {_spawnWeaponOnImpact = GetDb<GameConfig>().GetWeaponDatabaseById(spawnWeaponOnImpact_id);}
                return _spawnWeaponOnImpact;
            }
            set
            {
                // Null clears the link by storing an empty id.
                spawnWeaponOnImpact_id = value == default(WeaponTemplate) ? string.Empty : value.id;
                _spawnWeaponOnImpact = value;
            }
        }

        private WeaponTemplate[] _subWeapons;
        /// <summary>
        /// GENERATED: subWeapons.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public WeaponTemplate[] subWeapons
        {
            get
            {
                // Cached list of the weapons that make up a compound weapon.
                if (_subWeapons == null) {_subWeapons = GetDb<GameConfig>().GetWeaponDatabaseList(subWeapons_id);}
                return _subWeapons;
            }
            set
            {
                // Ids come from the assigned weapons.
                subWeapons_id = _GetListIds<WeaponTemplate>(value, o => o.id);
                _subWeapons = value;
            }
        }

        /// <summary>
        /// GENERATED: misfirePrefab.
        /// Editable & Storable.
        /// </summary>
        [low::JsonIgnore]
        public assets::UnityAsset misfirePrefab
        { 
            // Looked up on every read.
            get { return GetDb<assets::AssetsConfig>().GetAssetById(misfirePrefab_id); }
        }

        /// <summary>
        /// WeaponTemplate constructor.
        /// </summary>
        public WeaponTemplate()
        {
        }

        /// <summary>
        /// WeaponTemplate constructor.
        /// </summary>
        /// <param name="root">Root of the item.</param>
        public WeaponTemplate(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Read a key from the protobuf input stream.
        /// </summary>
        /// <param name="_key">Key read from the stream.</param>
        /// <param name="_input">Protobuf input.</param>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Field numbers are tied to stored data and do not follow the order of the
            // declarations. For example misfirePrefab is key 41, after the multOffset flags at 39
            // and 40. Do not renumber them.
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    time = _input.ReadFloat();
                    break;
                case 3:
                    buffs_id = _input.ReadStrings();
                    break;
                case 4:
                    weaponType = (WeaponType) _input.ReadUint();
                    break;
                case 5:
                    prefab_id = _input.ReadString();
                    break;
                case 6:
                    launchSfx = _input.ReadString();
                    break;
                case 7:
                    impactSfx = _input.ReadString();
                    break;
                case 8:
                    visualsOnApply_id = _input.ReadString();
                    break;
                case 9:
                    visualsOnFire_id = _input.ReadString();
                    break;
                case 10:
                    size = _input.ReadFloat();
                    break;
                case 11:
                    icon_id = _input.ReadString();
                    break;
                case 12:
                    heldPrefab_id = _input.ReadString();
                    break;
                case 13:
                    name_id = _input.ReadString();
                    break;
                case 14:
                    casterBuffsOnFire_id = _input.ReadStrings();
                    break;
                case 15:
                    casterBuffsOnHit_id = _input.ReadStrings();
                    break;
                case 16:
                    casterBuffsOnShielded_id = _input.ReadStrings();
                    break;
                case 17:
                    // The field starts at 100 in the constructor, so data that leaves key 17 out
                    // keeps 100.
                    maxRange = _input.ReadFloat();
                    break;
                case 18:
                    // Defaults to 5 when key 18 is missing.
                    minRange = _input.ReadFloat();
                    break;
                case 19:
                    impactType = (WeaponHitType) _input.ReadUint();
                    break;
                case 20:
                    areaOffset = _input.ReadFloat();
                    break;
                case 21:
                    areaRadius = _input.ReadFloat();
                    break;
                case 22:
                    areaTime = _input.ReadFloat();
                    break;
                case 23:
                    spawnWeaponOnImpact_id = _input.ReadString();
                    break;
                case 24:
                    spawnedWeaponOnImpactOffset = _input.ReadFloat();
                    break;
                case 25:
                    // Nested records, each read through WeaponBySurface.ReadKey.
                    alternateWeaponBySurface = (WeaponBySurface[]) _input.ReadObjects(typeof(WeaponBySurface));
                    break;
                case 26:
                    trackWeaponBehaviour = (TrackWeaponBehaviour) _input.ReadUint();
                    break;
                case 27:
                    scuttleSpeed = _input.ReadFloat();
                    break;
                case 28:
                    // Starts at 1, so a missing key 28 means unscaled.
                    scaleAsset = _input.ReadFloat();
                    break;
                case 29:
                    scaleAoe = _input.ReadFloat();
                    break;
                case 30:
                    stealWeapon = _input.ReadBool();
                    break;
                case 31:
                    lateralOffsetRange = _input.ReadFloat();
                    break;
                case 32:
                    // These three counts start at 1. A missing key keeps 1, and only other values
                    // are written.
                    numSpawnedPerTarget = _input.ReadInt();
                    break;
                case 33:
                    ammoQty = _input.ReadInt();
                    break;
                case 34:
                    guidedTargetCount = _input.ReadInt();
                    break;
                case 35:
                    subWeapons_id = _input.ReadStrings();
                    break;
                case 36:
                    lateralOffset = _input.ReadFloat();
                    break;
                case 37:
                    lateralFromCentre = _input.ReadBool();
                    break;
                case 38:
                    followSpline = _input.ReadBool();
                    break;
                case 39:
                    multOffsetBySource = _input.ReadBool();
                    break;
                case 40:
                    multOffsetByTarget = _input.ReadBool();
                    break;
                case 41:
                    misfirePrefab_id = _input.ReadString();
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
            // id and the three caster buff lists, the buffs list and subWeapons are always
            // written. Every other field is left out when it equals the default set at its
            // declaration.
            _output.Write(1, id);
            if (time != 0f) { _output.Write(2, time); }
            _output.Write(3, buffs_id);
            if (weaponType != WeaponType.Self) { _output.Write(4, (uint) weaponType); }
            if (!string.IsNullOrEmpty(prefab_id)) { _output.Write(5, prefab_id); }
            if (!string.IsNullOrEmpty(launchSfx)) { _output.Write(6, launchSfx); }
            if (!string.IsNullOrEmpty(impactSfx)) { _output.Write(7, impactSfx); }
            if (!string.IsNullOrEmpty(visualsOnApply_id)) { _output.Write(8, visualsOnApply_id); }
            if (!string.IsNullOrEmpty(visualsOnFire_id)) { _output.Write(9, visualsOnFire_id); }
            if (size != 0f) { _output.Write(10, size); }
            if (!string.IsNullOrEmpty(icon_id)) { _output.Write(11, icon_id); }
            if (!string.IsNullOrEmpty(heldPrefab_id)) { _output.Write(12, heldPrefab_id); }
            if (!string.IsNullOrEmpty(name_id)) { _output.Write(13, name_id); }
            _output.Write(14, casterBuffsOnFire_id);
            _output.Write(15, casterBuffsOnHit_id);
            _output.Write(16, casterBuffsOnShielded_id);
            // Left out when it is 100, the initial value. Keeping this default and the field
            // initializer equal is what lets the value survive a write and read.
            if (maxRange != 100f) { _output.Write(17, maxRange); }
            if (minRange != 5f) { _output.Write(18, minRange); }
            if (impactType != WeaponHitType.Direct) { _output.Write(19, (uint) impactType); }
            if (areaOffset != 0f) { _output.Write(20, areaOffset); }
            if (areaRadius != 0f) { _output.Write(21, areaRadius); }
            if (areaTime != 0f) { _output.Write(22, areaTime); }
            if (!string.IsNullOrEmpty(spawnWeaponOnImpact_id)) { _output.Write(23, spawnWeaponOnImpact_id); }
            if (spawnedWeaponOnImpactOffset != 0f) { _output.Write(24, spawnedWeaponOnImpactOffset); }
            // Written whenever the array is not null, even when it is empty.
            if (alternateWeaponBySurface != default(WeaponBySurface[])) { _output.Write(25, alternateWeaponBySurface); }
            if (trackWeaponBehaviour != TrackWeaponBehaviour.Still) { _output.Write(26, (uint) trackWeaponBehaviour); }
            if (scuttleSpeed != 0f) { _output.Write(27, scuttleSpeed); }
            // 1 is the default for scaleAsset and scaleAoe, so only other values are written.
            if (scaleAsset != 1f) { _output.Write(28, scaleAsset); }
            if (scaleAoe != 1f) { _output.Write(29, scaleAoe); }
            if (stealWeapon != false) { _output.Write(30, stealWeapon); }
            if (lateralOffsetRange != 0f) { _output.Write(31, lateralOffsetRange); }
            if (numSpawnedPerTarget != 1) { _output.Write(32, numSpawnedPerTarget); }
            if (ammoQty != 1) { _output.Write(33, ammoQty); }
            if (guidedTargetCount != 1) { _output.Write(34, guidedTargetCount); }
            _output.Write(35, subWeapons_id);
            if (lateralOffset != 0f) { _output.Write(36, lateralOffset); }
            if (lateralFromCentre != false) { _output.Write(37, lateralFromCentre); }
            if (followSpline != false) { _output.Write(38, followSpline); }
            if (multOffsetBySource != false) { _output.Write(39, multOffsetBySource); }
            if (multOffsetByTarget != false) { _output.Write(40, multOffsetByTarget); }
            if (!string.IsNullOrEmpty(misfirePrefab_id)) { _output.Write(41, misfirePrefab_id); }
        }
   }
}
