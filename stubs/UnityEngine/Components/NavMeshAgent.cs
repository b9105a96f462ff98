// Stand-in for UnityEngine.AI.NavMeshAgent (no Unity here): walks straight to its destination on the ground plane.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour, ITicked
    {
        private bool hasDestination;
        private Vector3 destinationField;

        public float speed { get; set; } = 3.5f;

        public float radius { get; set; } = 0.5f;

        public bool isStopped { get; set; }

        // Host/tests: the point set by SetDestination (zero when none).
        public Vector3 destination
        {
            get { return destinationField; }
        }

        // x,z distance left to the destination; 0 with none.
        public float remainingDistance
        {
            get
            {
                if (!hasDestination || transform == null)
                {
                    return 0f;
                }
                Vector3 p = transform.position;
                float dx = destinationField.x - p.x;
                float dz = destinationField.z - p.z;
                return (float)Math.Sqrt(dx * dx + dz * dz);
            }
        }

        public bool SetDestination(Vector3 target)
        {
            destinationField = target;
            hasDestination = true;
            return true;
        }

        // Moves speed*dt toward the destination on x,z (y kept), without overshooting, facing the way it goes.
        void ITicked.Tick(float dt)
        {
            if (!hasDestination || isStopped || speed <= 0f || dt <= 0f)
            {
                return;
            }
            Vector3 p = transform.position;
            float dx = destinationField.x - p.x;
            float dz = destinationField.z - p.z;
            float dist = (float)Math.Sqrt(dx * dx + dz * dz);
            if (dist <= 1e-6f)
            {
                return;
            }
            float step = Math.Min(speed * dt, dist);
            transform.position = new Vector3(p.x + dx / dist * step, p.y, p.z + dz / dist * step);
            transform.forward = new Vector3(dx, 0f, dz);
        }
    }
}
