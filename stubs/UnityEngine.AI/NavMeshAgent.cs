// Stand-in for the Unity engine's navigation (UnityEngine.AI): an agent that moves straight to its
// destination at its speed each frame and turns to face where it goes. No path finding.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        [System.NonSerialized] bool hasPath;
        [System.NonSerialized] Vector3 target;

        public bool SetDestination(Vector3 position)
        {
            target = position;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath || speed <= 0) return;
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            Vector3 step = new Vector3(to.x - from.x, 0, to.z - from.z);
            if (step.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(step);
            transform.position = to;
        }
    }
}
