namespace com.torvinex.orca.config {
    using System;
    using System.Collections.Generic;
    using raksha;
    using UnityEngine;

    /// <summary>
    /// An AnimationCurve as config data: its keys, stored inline. ToCurve builds a fresh
    /// UnityEngine.AnimationCurve on every call.
    /// </summary>
    public class AnimationCurveTO : RakshaItem {
        /// <summary>
        /// Starts as an empty array, not null; an empty curve is left out when written.
        /// </summary>
        public AnimationCurveKeyTO[] keys = new AnimationCurveKeyTO[0];

        public AnimationCurveTO()
            : base() { }

        public AnimationCurveTO(RakshaRoot root)
            : base(root) { }

        /// <summary>
        /// One Keyframe per non-null key; the curve itself orders them by time.
        /// </summary>
        public AnimationCurve ToCurve() {
            List<Keyframe> frames = new List<Keyframe>();
            if (this.keys != null) {
                foreach (AnimationCurveKeyTO key in this.keys) {
                    if (key != null) {
                        frames.Add(new Keyframe(key.time, key.value, key.inTangent, key.outTangent));
                    }
                }
            }
            return new AnimationCurve(frames.ToArray());
        }

        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.keys = (AnimationCurveKeyTO[])_input.ReadObjects(typeof(AnimationCurveKeyTO));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if (this.keys != null)
                _output.Write(1, this.keys);
        }
    }
}
