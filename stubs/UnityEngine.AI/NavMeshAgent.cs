// Stand-in for Unity's UnityEngine.AI (NavMeshAgent), written from the game's calls.

namespace UnityEngine.AI
{
    /// <summary>Moves its transform in a straight line toward destination at speed units a second, and stops there.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 5f;
        private Vector3 target;
        private bool moving;

        public Vector3 destination
        {
            get { return moving ? target : transform.position; }
            set
            {
                target = value;
                moving = true;
            }
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }
            Vector3 toTarget = target - transform.position;
            float distance = toTarget.magnitude;
            float step = speed * Time.deltaTime;
            if (distance <= step)
            {
                transform.position = target;
                moving = false;
            }
            else
            {
                transform.position = transform.position + toTarget * (step / distance);
            }
        }
    }
}
