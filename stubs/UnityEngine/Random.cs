// Stand-in for the engine: random numbers with a settable seed. Written from the scripts' calls, not from the engine's sources.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int mSeed = Environment.TickCount;
        private static System.Random mRandom = new System.Random(mSeed);

        /// <summary>Setting the seed restarts the sequence (EngineHost.Reset sets 0).</summary>
        public static int seed
        {
            get { return mSeed; }
            set
            {
                mSeed = value;
                mRandom = new System.Random(value);
            }
        }

        /// <summary>A number in [0, 1], both ends included.</summary>
        public static float value
        {
            get { return mRandom.Next(0, 16777217) / 16777216f; }
        }

        /// <summary>A number in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>An integer in [min, max), max excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : mRandom.Next(min, max);
        }

        /// <summary>A point inside or on a sphere of radius 1.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (point.sqrMagnitude > 1f);
                return point;
            }
        }
    }
}
