/*
 * Holds control settings: a steering curve object and two floats, each left out of the output at
 * its initial value.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class ControlsConfig : RakshaItem
    {
#region Properties
        [DefaultValue(null)]
        public AnimationCurveTO steerPerInch = null;
        [DefaultValue(0f)]
        public float unitySteerMultiplier = 0f;
        [DefaultValue(4f)]
        public float forceTouchThreshold = 4f;
#endregion

#region Constructors
        public ControlsConfig() : base() { }
        public ControlsConfig(RakshaRoot root) : base(root) { }
#endregion

#region IO
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // The curve is read as a nested object of type AnimationCurveTO and then cast.
                    // It stays null unless key 1 is present.
                    steerPerInch = (AnimationCurveTO) _input.ReadObject(typeof(AnimationCurveTO));
                    break;
                case 2:
                    unitySteerMultiplier = _input.ReadFloat();
                    break;
                case 3:
                    forceTouchThreshold = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // A null curve writes nothing for key 1. forceTouchThreshold is compared against 4f,
            // its initializer, and unitySteerMultiplier against 0f.
            if (steerPerInch != null)
            {
                _output.Write(1, steerPerInch, true);
            }
            if (unitySteerMultiplier != 0f)
            {
                _output.Write(2, unitySteerMultiplier);
            }
            if (forceTouchThreshold != 4f)
            {
                _output.Write(3, forceTouchThreshold);
            }
        }
#endregion
    }
}
