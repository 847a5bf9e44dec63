// Stand-in for the engine: rigid bodies, colliders as spheres, trigger pairs, joints, line casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4
    }

    /// <summary>Integrated in the fixed step unless kinematic or asleep.</summary>
    public class Rigidbody : Component
    {
        private Vector3 mVelocity;
        private Vector3 mForce;
        private bool mSleeping;

        public Vector3 velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; mSleeping = false; }
        }

        /// <summary>
        /// The value is only stored: bodies are never rotated by it, whereas Unity turns them by
        /// their angular velocity each step.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }

        /// <summary>Still until a force or a velocity wakes it.</summary>
        public void Sleep()
        {
            mSleeping = true;
            mVelocity = Vector3.zero;
        }

        /// <summary>Acts over the next fixed step (acceleration force / mass).</summary>
        public void AddForce(Vector3 force)
        {
            mSleeping = false;
            mForce += force;
        }

        /// <summary>Pushes away from the position, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance >= explosionRadius)
            {
                return;
            }
            AddForce((distance > 0 ? away / distance : Vector3.up) * (explosionForce * (1f - distance / explosionRadius)));
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic && !mSleeping)
            {
                mVelocity += (mForce / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                mVelocity *= Math.Max(0f, 1f - drag * dt);
                if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
                {
                    mVelocity.y = 0;
                }
                transform.position += mVelocity * dt;
            }
            mForce = Vector3.zero;
        }
    }

    /// <summary>Taken as a sphere around its object's position.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or its nearest ancestor.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                Transform t = transform;
                while (t != null && t.rigidbody == null)
                {
                    t = t.parent;
                }
                return t == null ? null : t.rigidbody;
            }
        }

        /// <summary>
        /// Any collider type other than SphereCollider counts as a sphere of local radius 0.5 here,
        /// unlike Unity, which uses each collider's real shape and size.
        /// </summary>
        internal virtual float LocalRadius { get { return 0.5f; } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return LocalRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal bool Usable { get { return IsAlive(this) && enabled && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override float LocalRadius { get { return radius; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    /// <summary>Built by the host, which sends it with SendMessage("OnCollisionEnter", collision).</summary>
    public class Collision
    {
        public Collision(Collider other, Vector3 relativeVelocity, Vector3 point)
        {
            Vector3 normal = (point - other.transform.position).normalized;
            collider = other;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint { point = point, normal = normal == Vector3.zero ? Vector3.up : normal, otherCollider = other } };
        }

        public Collider collider { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        public ContactPoint[] contacts { get; private set; }
    }

    public struct RaycastHit
    {
    }

    public class Joint : Component
    {
        internal bool mBroken;
        public float breakForce { get; set; } = float.PositiveInfinity;
    }

    public class ConfigurableJoint : Joint
    {
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> mPairs = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return Linecast(start, end, out _, layerMask); }

        /// <summary>
        /// Whether the segment enters a collider sphere on the masked layers. Spheres holding the
        /// start (the caster's own) are skipped.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            // The hit info stays empty, unlike Unity, which fills in the point, normal, distance
            // and collider of the hit.
            hitInfo = new RaycastHit();
            float length = (end - start).magnitude;
            if (length <= 0)
            {
                return false;
            }
            Vector3 direction = (end - start) / length;
            foreach (Collider c in Player.LiveComponents<Collider>())
            {
                Vector3 offset = start - c.transform.position;
                float r = c.WorldRadius;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || offset.magnitude <= r)
                {
                    continue;
                }
                float b = Vector3.Dot(offset, direction);
                float disc = b * b - (offset.sqrMagnitude - r * r);
                float t = disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
                if (t >= 0 && t <= length)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Clear()
        {
            mPairs.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>The fixed step: bodies, joint breaks, trigger enter/stay/exit.</summary>
        internal static void Simulate()
        {
            foreach (Rigidbody body in Player.LiveComponents<Rigidbody>())
            {
                body.Integrate(Player.Step);
            }
            foreach (Joint joint in Player.LiveComponents<Joint>())
            {
                // A joint breaks only when its breakForce is zero or less, not when the force on
                // it exceeds breakForce as in Unity, so a finite positive limit never breaks here.
                if (joint.breakForce <= 0 && !joint.mBroken)
                {
                    joint.mBroken = true;
                    joint.gameObject.SendMessage("OnJointBreak", joint.breakForce);
                    Object.Destroy(joint);
                }
            }
            List<Collider> colliders = Player.LiveComponents<Collider>().FindAll(c => c.enabled);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody;
                    Rigidbody bodyB = b.attachedRigidbody;
                    // Only pairs that include a trigger are found: solid colliders never push each
                    // other apart or raise collision messages here, unlike Unity, which resolves
                    // their contacts.
                    if ((a.isTrigger || b.isTrigger) && (bodyA != null || bodyB != null) && bodyA != bodyB
                        && a.gameObject != b.gameObject
                        && Vector3.Distance(a.transform.position, b.transform.position) < a.WorldRadius + b.WorldRadius)
                    {
                        now.Add(mPairs.Contains((b, a)) ? (b, a) : (a, b));
                    }
                }
            }
            HashSet<(Collider, Collider)> before = mPairs;
            mPairs = now;
            foreach ((Collider, Collider) pair in before)
            {
                if (!now.Contains(pair) && pair.Item1.Usable && pair.Item2.Usable)
                {
                    Notify("OnTriggerExit", pair.Item1, pair.Item2);
                }
            }
            foreach ((Collider, Collider) pair in now)
            {
                Notify(before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.Item1, pair.Item2);
            }
        }

        /// <summary>Each collider's object (and its rigidbody's, when another) hears of the other.</summary>
        private static void Notify(string message, Collider a, Collider b)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                self.gameObject.SendMessage(message, other);
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject)
                {
                    body.gameObject.SendMessage(message, other);
                }
            }
        }
    }
}
