/*
 * A pair of a type string and an amount. Both are written on every call, under keys 1 and 2, even
 * when empty or zero.
 */
using raksha;
namespace com.torvinex.orca.config
{
    public class Resource : RakshaItem
    {
        public string type = string.Empty;

        public int amount;

        public Resource()
        {
        }

        public Resource(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    type = _input.ReadString();
                    break;
                case 2:
                    // amount uses the Z calls on both sides, ReadIntZ here and WriteZ in Write.
                    // Changing one without the other breaks the pairing.
                    amount = _input.ReadIntZ();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1u, type);
            _output.WriteZ(2u, amount);
        }
    }
}
