// Stand-in for Unity's AnimationCurve (UnityEngine): sorted keyframes evaluated by cubic Hermite interpolation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the keys sorted by time, and there is at most one key per time when keys are added
    /// through AddKey. Evaluate searches those keys linearly for the segment and blends its two
    /// keys with Hermite basis weights. Keyframe weights and weighted mode are not used in that
    /// blend.
    /// </summary>
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Copies in and out; setting sorts the keys by time.
        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                m_Keys.Clear();
                if (value != null) m_Keys.AddRange(value);
                SortKeys();
            }
        }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        void SortKeys()
        {
            List<Keyframe> sorted = m_Keys.OrderBy(k => k.time).ToList();   // stable
            m_Keys.Clear();
            m_Keys.AddRange(sorted);
        }
        int IndexOfTime(float time)
        {
            for (int i = 0; i < m_Keys.Count; i++) if (m_Keys[i].time == time) return i;
            return -1;
        }
        int Insert(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            m_Keys.Insert(i, key);
            return i;
        }

        // Returns the new key's index, or -1 if a key already exists at that time. Smooth (clamped auto) tangents are computed.
        public int AddKey(float time, float value)
        {
            if (IndexOfTime(time) >= 0) return -1;
            int i = Insert(new Keyframe(time, value));
            float tangent = AutoTangent(i);
            m_Keys[i] = new Keyframe(time, value, tangent, tangent);
            return i;
        }
        public int AddKey(Keyframe key) => IndexOfTime(key.time) >= 0 ? -1 : Insert(key);

        // Slope through the neighbours, flat at the ends and at local extrema (avoids overshoot).
        float AutoTangent(int i)
        {
            if (i <= 0 || i >= m_Keys.Count - 1) return 0f;
            Keyframe p = m_Keys[i - 1], k = m_Keys[i], n = m_Keys[i + 1];
            if ((k.value - p.value) * (n.value - k.value) <= 0f) return 0f;
            float slope = (n.value - p.value) / (n.time - p.time);
            float limit = 3f * Math.Min(Math.Abs((k.value - p.value) / (k.time - p.time)), Math.Abs((n.value - k.value) / (n.time - k.time)));
            return Math.Sign(slope) * Math.Min(Math.Abs(slope), limit);
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            if (count == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[count - 1].time;
            // Times before the first key or after the last always clamp to that key's value,
            // unlike Unity, which applies preWrapMode and postWrapMode; there the default also
            // clamps.
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[count - 1].value;

            int hi = 1;
            while (hi < count - 1 && m_Keys[hi].time < time) hi++;
            Keyframe a = m_Keys[hi - 1], b = m_Keys[hi];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;   // stepped (constant) segment
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public bool Equals(AnimationCurve other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (other.m_Keys.Count != m_Keys.Count) return false;
            for (int i = 0; i < m_Keys.Count; i++)
            {
                Keyframe a = m_Keys[i], b = other.m_Keys[i];
                if (a.time != b.time || a.value != b.value || a.inTangent != b.inTangent || a.outTangent != b.outTangent) return false;
            }
            return true;
        }
        public override int GetHashCode()
        {
            int h = m_Keys.Count;
            foreach (var k in m_Keys) h = h * 31 + k.time.GetHashCode() ^ k.value.GetHashCode();
            return h;
        }
    }
}
