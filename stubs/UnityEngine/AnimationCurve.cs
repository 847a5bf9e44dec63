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
            if (mKeys.Length == 0)
            {
                return 0f;
            }
            if (time <= mKeys[0].time)
            {
                return mKeys[0].value;
            }
            for (int i = 1; i < mKeys.Length; i++)
            {
                if (time < mKeys[i].time)
                {
                    Keyframe a = mKeys[i - 1];
                    Keyframe b = mKeys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return mKeys[mKeys.Length - 1].value;
        }
    }
}
