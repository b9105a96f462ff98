// Stand-in for UnityEngine's physics components (no Unity here): rigidbodies keep their fields;
// colliders take part in TriggerPhysics.
namespace UnityEngine
{
    public enum ForceMode
    {
        VelocityChange = 2,
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;
    }

    // Its axis is the local y axis.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public float drag { get; set; }

        public bool isKinematic { get; set; }

        // Only VelocityChange exists here: the velocity changes by `force` (a kinematic body ignores it).
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic)
            {
                velocity = velocity + force;
            }
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
        }
    }

    public class Collision
    {
        public Transform transform { get; internal set; }
    }
}
