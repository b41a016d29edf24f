// Stand-in for Unity's NavMeshAgent and NavMeshObstacle (in namespace UnityEngine, as the scripts use them):
// the agent walks its object in a straight line to the destination in scaled time.
namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;

        Vector3 _destination;
        bool _hasPath;

        public bool isStopped { get; set; }
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 destination { get => _hasPath ? _destination : transform.position; set => SetDestination(value); }
        /// <summary>Straight-line distance to the destination; 0 when there is none.</summary>
        public float remainingDistance => _hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

        public bool SetDestination(Vector3 target) { _destination = target; _hasPath = true; return true; }

        void Update()
        {
            if (!_hasPath || isStopped) return;
            Vector3 pos = transform.position, to = _destination - pos;
            if (to.sqrMagnitude < 1e-10f) return;
            transform.position = Vector3.MoveTowards(pos, _destination, speed * Time.deltaTime);
            Vector3 flat = new Vector3(to.x, 0, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
