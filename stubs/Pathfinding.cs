// Stand-in for the A* Pathfinding Project (Pathfinding): AIPath walks straight toward its
// AIDestinationSetter's target while canMove, and has reached it once within endReachedDistance.
// Not its code: no graph, no path search.
using UnityEngine;

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour { public Transform target; }

    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;
        public float maxSpeed = 2, endReachedDistance = 0.5f;
        public bool reachedDestination { get; private set; }

        void Update()
        {
            Transform target = GetComponent<AIDestinationSetter>()?.target;
            if (target == null) return;
            Vector2 toTarget = target.position - transform.position;
            reachedDestination = toTarget.magnitude <= endReachedDistance;
            if (canMove && !reachedDestination)
                transform.position = transform.position + (Vector3)Vector2.ClampMagnitude(toTarget, maxSpeed * Time.deltaTime);
        }
    }
}
