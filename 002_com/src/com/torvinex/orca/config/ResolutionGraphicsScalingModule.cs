/*
 * Holds a resolution scale and a preferred DPI under keys 1 and 2. Write sends each one only when
 * it is non-zero, and ReadKey skips every other key. A reader that misses either key keeps that
 * field at 0.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class ResolutionGraphicsScalingModule : RakshaItem
    {
        [DefaultValue(0f)]
        public float scale;

        [DefaultValue(0)]
        public int preferredDpi;

        public ResolutionGraphicsScalingModule()
        {
        }

        public ResolutionGraphicsScalingModule(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    scale = _input.ReadFloat();
                    break;
                case 2:
                    preferredDpi = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Only exactly 0f counts as unset. Any other scale, including a negative one, is sent.
            if (scale != 0f)
            {
                _output.Write(1u, scale);
            }
            // A DPI of 0 cannot be told apart from a missing one after a round trip, because zero
            // is never written.
            if (preferredDpi != 0)
            {
                _output.Write(2u, preferredDpi);
            }
        }
    }
}
