/*
 * Pairs a gacha set id with a quantity; the set id is a plain string with no lookup.
 * GachaBoxTemplate embeds an array of these as its outputs.
 */
namespace com.torvinex.orca.config {
using com.torvinex.orca.config;
using raksha;
using System;
using JsonFx.Json;

public partial class GachaOutputTemplate : RakshaItem {
    public GachaOutputTemplate() : base() {}
    public GachaOutputTemplate(RakshaRoot root) : base(root) {}

    public String gachaSetId = String.Empty;
    public int quantity = default(int);

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.gachaSetId = _input.ReadString(); break;
        case 2: this.quantity = _input.ReadInt(); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        // Both fields are always written, including an empty set id or a quantity of 0.
        _output.Write(1, this.gachaSetId);
        _output.Write(2, this.quantity);
    }
}
} // com.torvinex.orca.config
