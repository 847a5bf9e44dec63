// Stand-in for the engine: keyed curve (linear between keys, clamped outside them). Written from the scripts' calls, not from the engine's sources.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        private Keyframe[] mKeys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>A copy of the keys, sorted by time.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])mKeys.Clone(); }
            set
            {
                mKeys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return mKeys.Length; } }

        /// <summary>The value at time; 0 without keys.</summary>
        public float Evaluate(float time)
        {
            int i = Segment(mKeys.Length, k => mKeys[k].time, time, out float t);
            return i < 0 ? 0f : Mathf.Lerp(mKeys[i].value, mKeys[Math.Min(i + 1, mKeys.Length - 1)].value, t);
        }

        /// <summary>
        /// Index of the key that starts the segment holding time (-1 without keys), and the fraction t
        /// within it (below 0 before the first key, 1 from the last key on). Gradient uses it too.
        /// </summary>
        internal static int Segment(int count, Func<int, float> keyTime, float time, out float t)
        {
            t = 0f;
            if (count == 0)
            {
                return -1;
            }
            for (int i = 0; i < count - 1; i++)
            {
                if (time < keyTime(i + 1))
                {
                    float span = keyTime(i + 1) - keyTime(i);
                    t = span > 0f ? (time - keyTime(i)) / span : 0f;
                    return i;
                }
            }
            t = 1f;
            return count - 1;
        }
    }
}
