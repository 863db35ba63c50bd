/*
 * Links a DailyChallengeEventType to a name that is looked up through LangConfig on every access,
 * with no cache. The id, event type and name id go out as keys 1, 2 and 3.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class DailyChallengeTypeStrings : RakshaItem {
    public DailyChallengeTypeStrings() : base() {}
    public DailyChallengeTypeStrings(RakshaRoot root) : base(root) {}

    public String id = String.Empty;

    [DefaultValue(DailyChallengeEventType.Dash)]
    public DailyChallengeEventType eventType = default(DailyChallengeEventType);

    [DefaultValue("")]
    public String name_id = String.Empty;

    [JsonIgnore]
    public Translation name {
        get { return GetDb<LangConfig>().GetTranslationById(name_id); }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadString(); break;
        // The unsigned number is cast to the enum with no range check.
        case 2: this.eventType = (DailyChallengeEventType)_input.ReadUint(); break;
        case 3: this.name_id = _input.ReadString(); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        _output.Write(1, this.id);
        // The event type is left out when it equals the enum default, which matches the
        // initializer, so reading into a new instance restores it. The name id is left out when
        // empty.
        if (this.eventType != default(DailyChallengeEventType)) _output.Write(2, (uint)this.eventType);
        if (!String.IsNullOrEmpty(name_id)) _output.Write(3, this.name_id);
    }
}
} // com.torvinex.orca.config
