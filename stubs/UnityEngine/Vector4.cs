// Stand-in for the engine: 4D vector value type (the scripts move colours with it). Written from the scripts' calls, not from the engine's sources.
using System;

namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        private float SqrDistance(Vector4 other)
        {
            float dx = other.x - x, dy = other.y - y, dz = other.z - z, dw = other.w - w;
            return dx * dx + dy * dy + dz * dz + dw * dw;
        }

        /// <summary>Moves at most maxDistanceDelta towards target; lands exactly on it when within the step.</summary>
        public static Vector4 MoveTowards(Vector4 current, Vector4 target, float maxDistanceDelta)
        {
            float distance = MathF.Sqrt(current.SqrDistance(target));
            if (distance <= maxDistanceDelta || distance == 0f)
            {
                return target;
            }
            float step = maxDistanceDelta / distance;
            return new Vector4(current.x + (target.x - current.x) * step, current.y + (target.y - current.y) * step,
                current.z + (target.z - current.z) * step, current.w + (target.w - current.w) * step);
        }

        /// <summary>Approximate equality: the difference is shorter than 1e-5.</summary>
        public static bool operator ==(Vector4 a, Vector4 b) { return a.SqrDistance(b) < 1e-10f; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

        public override bool Equals(object other)
        {
            return other is Vector4 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z, w);
        }
    }
}
