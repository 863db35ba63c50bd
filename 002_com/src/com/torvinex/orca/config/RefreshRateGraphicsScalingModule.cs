/*
 * Wraps a single refresh-rate setting, stored under key 2 as an unsigned number. Every other key
 * is skipped.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class RefreshRateGraphicsScalingModule : RakshaItem
    {
        [DefaultValue(RefreshRate.Thirty)]
        public RefreshRate fps;

        public RefreshRateGraphicsScalingModule()
        {
        }

        public RefreshRateGraphicsScalingModule(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (_key != 2)
            {
                _input.Skip();
            }
            else
            {
                // The unsigned value is narrowed through int into the enum, matching the uint cast
                // in Write.
                fps = (RefreshRate)(int)_input.ReadUint();
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // This compares the enum's underlying value with zero. A zero-valued rate is therefore
            // left out, and a reader that gets no key 2 keeps fps at that zero value.
            if (fps != 0)
            {
                _output.Write(2u, (uint)fps);
            }
        }
    }
}
