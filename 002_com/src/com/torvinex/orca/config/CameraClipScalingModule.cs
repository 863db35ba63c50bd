/*
 * Holds three floats named near, mid and far under keys 1 to 3, and Write leaves each one out when
 * it equals 0.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class CameraClipScalingModule : RakshaItem
    {
#region Properties
        [DefaultValue(0f)]
        public float near = 0f;
        [DefaultValue(0f)]
        public float mid = 0f;
        [DefaultValue(0f)]
        public float far = 0f;
#endregion

#region Constructors
        public CameraClipScalingModule() : base() { }
        public CameraClipScalingModule(RakshaRoot root) : base(root) { }
#endregion

#region IO
        /// <summary>
        /// Keys other than 1 to 3 go to _input.Skip().
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    near = _input.ReadFloat();
                    break;
                case 2:
                    mid = _input.ReadFloat();
                    break;
                case 3:
                    far = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// With all three values at 0, nothing is written at all, and a reader starting from a
        /// fresh instance gets 0 back for each.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (near != 0f)
            {
                _output.Write(1, near);
            }
            if (mid != 0f)
            {
                _output.Write(2, mid);
            }
            if (far != 0f)
            {
                _output.Write(3, far);
            }
        }
#endregion
    }
}
