// Stand-in for Unity's NavMeshAgent: no navmesh, the agent walks in a straight line to its destination.
// Not Unity's code; see README.md.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;

        public Vector3 destination { get; private set; }
        private bool hasPath;

        /// <summary>Paths are straight lines, ready as soon as they are set.</summary>
        public bool pathPending => false;

        /// <summary>The distance left while it has a path, 0 without one.</summary>
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        private void Update()
        {
            if (!hasPath) return;
            Vector3 toGo = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = toGo.magnitude <= step ? destination : transform.position + toGo.normalized * step;
        }
    }
}
