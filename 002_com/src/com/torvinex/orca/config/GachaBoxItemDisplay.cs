/*
 * Lists GachaBoxItemDisplayEntry values under a numeric id, with an optional text label.
 * GachaBoxTemplate points at it through its nullable uint id.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class GachaBoxItemDisplay : RakshaItem {
    public GachaBoxItemDisplay() : base() {}
    public GachaBoxItemDisplay(RakshaRoot root) : base(root) {}

    public uint id = default(uint);
    public GachaBoxItemDisplayEntry[] entries = new GachaBoxItemDisplayEntry[0];

    [DefaultValue("")]
    public String idLabel = String.Empty;

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadUint(); break;
        case 2: this.entries = (GachaBoxItemDisplayEntry[])_input.ReadObjects(typeof(GachaBoxItemDisplayEntry)); break;
        case 3: this.idLabel = _input.ReadString(); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        // The id is always written, even when 0. The entries array is left out when null, and the
        // label when empty.
        _output.Write(1, this.id);
        if (this.entries != null) _output.Write(2, this.entries);
        if (!String.IsNullOrEmpty(idLabel)) _output.Write(3, this.idLabel);
    }
}
} // com.torvinex.orca.config
