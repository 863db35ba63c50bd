/*
 * Holds four float settings for one drift boost step and has no id of its own. It is stored inside
 * the array of a DriftBoostSetTemplate, and its fields map to keys 1 to 4.
 */
namespace com.torvinex.orca.config {
using com.torvinex.orca.config;
using raksha;
using JsonFx.Json;
using System.ComponentModel;

public partial class DriftBoostTemplate : RakshaItem {
    public DriftBoostTemplate() : base() {}
    public DriftBoostTemplate(RakshaRoot root) : base(root) {}

    [DefaultValue(default(float))]
    public float driftTimeRequired = default(float);

    [DefaultValue(default(float))]
    public float throttleMultiplier = default(float);

    [DefaultValue(default(float))]
    public float boostTime = default(float);

    [DefaultValue(default(float))]
    public float throttleAdd = default(float);

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.driftTimeRequired = _input.ReadFloat(); break;
        case 2: this.throttleMultiplier = _input.ReadFloat(); break;
        case 3: this.boostTime = _input.ReadFloat(); break;
        case 4: this.throttleAdd = _input.ReadFloat(); break;
        default: _input.Skip(); break;
        }
    }

    /// <summary>
    /// Each field is written only when it is not 0. Every initializer is 0, so a field that was
    /// left out reads back as 0 into a new instance. The check is an exact compare, so -0.0f equals
    /// 0 and is left out too.
    /// </summary>
    public override void Write(ProtoOutput _output) {
        if (this.driftTimeRequired != default(float)) _output.Write(1, this.driftTimeRequired);
        if (this.throttleMultiplier != default(float)) _output.Write(2, this.throttleMultiplier);
        if (this.boostTime != default(float)) _output.Write(3, this.boostTime);
        if (this.throttleAdd != default(float)) _output.Write(4, this.throttleAdd);
    }
}
} // com.torvinex.orca.config
