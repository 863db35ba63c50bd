/*
 * Defines a feature flag by id with an on/off value. It can also carry a GenericRequirement, held
 * directly as a nested object rather than by id.
 */
namespace com.torvinex.orca.config {

using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;
using com.torvinex.orca.config;

public partial class FeatureFlagTemplate : RakshaItem {
    public FeatureFlagTemplate() : base() {}
    public FeatureFlagTemplate(RakshaRoot root) : base(root) {}

    public String id = String.Empty;

    [DefaultValue(false)]
    public bool enabled = default(bool);

    [DefaultValue(null)]
    public GenericRequirement requirement = null;

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadString(); break;
        case 2: this.enabled = _input.ReadBool(); break;
        // This reads a single nested object, unlike the array reads in the other config types.
        // Without key 3 the requirement stays null.
        case 3: this.requirement = (GenericRequirement)_input.ReadObject(typeof(GenericRequirement)); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        _output.Write(1, this.id);
        if (this.enabled != default(Boolean)) _output.Write(2, this.enabled);
        // A null requirement writes nothing. The trailing true is passed as is to
        // ProtoOutput.Write.
        if (this.requirement != null) _output.Write(3, this.requirement, true);
    }
}
} // com.torvinex.orca.config
