/*
 * Gathers an ordered array of DriftBoostTemplate entries under one id, read and written as keys 1
 * and 2.
 */
namespace com.torvinex.orca.config {
using com.torvinex.orca.config;
using raksha;
using System;
using JsonFx.Json;

public partial class DriftBoostSetTemplate : RakshaItem {
    public DriftBoostSetTemplate() : base() {}
    public DriftBoostSetTemplate(RakshaRoot root) : base(root) {}

    public String id = String.Empty;
    public DriftBoostTemplate[] driftBoosts = new DriftBoostTemplate[0];

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadString(); break;
        // These entries use the plain ReadObjects and Write pair rather than the packed form used
        // for kart requirements. A null array writes nothing.
        case 2: this.driftBoosts = (DriftBoostTemplate[])_input.ReadObjects(typeof(DriftBoostTemplate)); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        _output.Write(1, this.id);
        if (this.driftBoosts != null) _output.Write(2, this.driftBoosts);
    }
}
} // com.torvinex.orca.config
