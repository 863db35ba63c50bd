/*
 * One key of a curve in the raksha format: four floats, read by key numbers 1 to 4 and written
 * only when non-zero, so a missing key reads back as 0.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using raksha;

    /// <summary>
    /// One key of an AnimationCurveTO: time, value and the Hermite in/out tangents of a
    /// UnityEngine.Keyframe.
    /// </summary>
    public class AnimationCurveKeyTO : RakshaItem {
        [DefaultValue(0f)]
        public Single time = 0f;

        [DefaultValue(0f)]
        public Single value = 0f;

        [DefaultValue(0f)]
        public Single inTangent = 0f;

        [DefaultValue(0f)]
        public Single outTangent = 0f;

        public AnimationCurveKeyTO()
            : base() { }

        public AnimationCurveKeyTO(RakshaRoot root)
            : base(root) { }

        /// <summary>
        /// Unknown keys are skipped, so data with extra keys still loads.
        /// </summary>
        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.time = _input.ReadFloat();
                    break;
                case 2:
                    this.value = _input.ReadFloat();
                    break;
                case 3:
                    this.inTangent = _input.ReadFloat();
                    break;
                case 4:
                    this.outTangent = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// For example, a key with time 0.5 and everything else 0 writes only key 1. Reading that
        /// back leaves value and both tangents at their initial 0.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            if (this.time != 0f)
                _output.Write(1, this.time);
            if (this.value != 0f)
                _output.Write(2, this.value);
            if (this.inTangent != 0f)
                _output.Write(3, this.inTangent);
            if (this.outTangent != 0f)
                _output.Write(4, this.outTangent);
        }
    }
}
