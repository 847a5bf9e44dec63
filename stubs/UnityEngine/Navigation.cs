// Stand-in for the engine: navigation on an open mesh (straight paths, agents moving in a line).
namespace UnityEngine
{
    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        /// <summary>Always a straight path: the start and the end.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }

    /// <summary>Moves its object straight to the destination at `speed`, once per frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3 mDestination;
        private bool mHasDestination;
        private bool mStopped;

        public float speed { get; set; } = 3.5f;
        public Vector3 velocity { get; private set; }

        /// <summary>Towards the destination at full speed until within 0.05 of it.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                Vector3 toGo = mDestination - transform.position;
                bool moving = mHasDestination && !mStopped && toGo.magnitude > 0.05f;
                return moving ? toGo.normalized * speed : Vector3.zero;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            mDestination = target;
            mHasDestination = true;
            mStopped = false;
            return true;
        }

        public void Stop()
        {
            mStopped = true;
            velocity = Vector3.zero;
        }

        internal void Move()
        {
            if (!enabled || mStopped || !mHasDestination)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 before = transform.position;
            transform.position = Vector3.MoveTowards(before, mDestination, speed * Player.Step);
            velocity = (transform.position - before) / Player.Step;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}
