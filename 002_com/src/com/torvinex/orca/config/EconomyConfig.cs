/*
 * Holds the array of ResourceConversionLookup entries for pay-to-skip premium prices under key 1.
 * It has no id.
 */
namespace com.torvinex.orca.config {
using com.torvinex.orca.config;
using raksha;
using JsonFx.Json;

public partial class EconomyConfig : RakshaItem {
    public EconomyConfig() : base() {}
    public EconomyConfig(RakshaRoot root) : base(root) {}

    public ResourceConversionLookup[] payToSkipPremiumPrices = new ResourceConversionLookup[0];

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.payToSkipPremiumPrices = (ResourceConversionLookup[])_input.ReadObjects(typeof(ResourceConversionLookup)); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        // A null array writes nothing. Reading into a new instance then keeps the empty initial
        // array.
        if (this.payToSkipPremiumPrices != null) _output.Write(1, this.payToSkipPremiumPrices);
    }
}
} // com.torvinex.orca.config
