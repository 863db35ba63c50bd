/*
 * Pairs an optional kart id with a level, read and written under keys 2 and 3. The kart property
 * turns the nullable id into a KartTemplate from GameConfig and caches it.
 */
namespace com.torvinex.orca.config {
using com.torvinex.orca.config;
using raksha;
using JsonFx.Json;
using System.ComponentModel;

public partial class DailyChallengeKartRequirement : RakshaItem {
    public DailyChallengeKartRequirement() : base() {}
    public DailyChallengeKartRequirement(RakshaRoot root) : base(root) {}

    [DefaultValue(0)]
    public uint? kart_id = null;
    private KartTemplate _kart;

    [JsonIgnore]
    public KartTemplate kart {
        get {
            if (_IsPropertyDirty(_kart, kart_id)) {
                // A null id gives a null kart with no database lookup. Otherwise the nullable
                // value is unwrapped to uint for GetKartDatabaseById, and this runs only when
                // _IsPropertyDirty returns true.
                _kart = kart_id == null 
                    ? null 
                    : GetDb<GameConfig>().GetKartDatabaseById((uint)kart_id);
            }
            return _kart;
        }
        set {
            this.kart_id = value == null ? (uint?)null : value.id;
            _kart = value;
        }
    }

    [DefaultValue(default(int))]
    public int level = default(int);

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 2: this.kart_id = _input.ReadUint(); break;
        case 3: this.level = _input.ReadInt(); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        // Both null and 0 leave key 2 out, so an id of 0 read back into a new instance becomes
        // null. A level of 0 is left out too and reads back as the same default.
        if (this.kart_id != null && (uint)this.kart_id != 0) _output.Write(2, (uint)this.kart_id);
        if (this.level != default(int)) _output.Write(3, this.level);
    }
}
} // com.torvinex.orca.config
