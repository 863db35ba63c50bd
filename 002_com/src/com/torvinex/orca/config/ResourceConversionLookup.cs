/*
 * One conversion entry pairing a from value with a multiplier. Both are written on every call, so
 * a zero is sent explicitly rather than left out.
 */
using raksha;
namespace com.torvinex.orca.config
{
    public class ResourceConversionLookup : RakshaItem
    {
        public int from;

        public float multiplier;

        public ResourceConversionLookup()
        {
        }

        public ResourceConversionLookup(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // from uses the Z read that matches WriteZ below, while multiplier is a plain
                    // float on both sides.
                    from = _input.ReadIntZ();
                    break;
                case 2:
                    multiplier = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.WriteZ(1u, from);
            // Unlike most float fields in these classes, multiplier has no zero check.
            _output.Write(2u, multiplier);
        }
    }
}
