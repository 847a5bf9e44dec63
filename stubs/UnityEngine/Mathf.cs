// Stand-in for the engine: float math helpers. Written from the scripts' calls, not from the engine's sources.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;

        /// <summary>Linear interpolation with t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>Moves at most maxDelta towards target; lands exactly on it when within the step.</summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return target > current ? current + maxDelta : current - maxDelta;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Abs(float value)
        {
            return Math.Abs(value);
        }

        /// <summary>value wrapped into [0, length).</summary>
        public static float Repeat(float value, float length)
        {
            return value - MathF.Floor(value / length) * length;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }
    }
}
