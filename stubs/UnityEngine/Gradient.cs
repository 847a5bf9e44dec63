// Stand-in for the engine: colour gradient (linear between keys, clamped outside them). Written from the scripts' calls, not from the engine's sources.
using System;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public class Gradient
    {
        private GradientColorKey[] mColorKeys = new GradientColorKey[0];

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])mColorKeys.Clone(); }
            set
            {
                mColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(mColorKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>The colour at time; white and opaque where there are no keys.</summary>
        public Color Evaluate(float time)
        {
            Color color = Color.white;
            int i = AnimationCurve.Segment(mColorKeys.Length, k => mColorKeys[k].time, time, out float t);
            if (i >= 0)
            {
                color = Color.Lerp(mColorKeys[i].color, mColorKeys[Math.Min(i + 1, mColorKeys.Length - 1)].color, t);
            }
            color.a = 1f;
            return color;
        }
    }
}
