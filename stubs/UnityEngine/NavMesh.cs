// Stand-in of the Unity engine: navigation as placeholders (paths are straight lines, agents keep their settings and destination).
namespace UnityEngine
{
    public sealed class NavMeshPath
    {
        internal Vector3[] m_corners = new Vector3[0];

        public Vector3[] corners
        {
            get { return (Vector3[])m_corners.Clone(); }
        }
    }

    /// <summary>Keeps its destination and settings; it does not move by itself.</summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_destination;

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }

        public Vector3 destination
        {
            get { return m_destination; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            isStopped = false;
            return true;
        }

        /// <summary>The straight path from the agent to the target.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.m_corners = new[] { transform.position, targetPosition };
            return true;
        }

        public void Stop()
        {
            isStopped = true;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public Vector3 velocity { get; set; }
    }
}
