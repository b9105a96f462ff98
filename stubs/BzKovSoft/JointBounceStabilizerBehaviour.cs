// Stand-in for BzKovSoft's ragdoll stabilizer behaviour (no physics ragdoll here): only the tuning fields SZombie sets.
using UnityEngine;

namespace BzKovSoft.ActiveRagdoll.RagdollBehaviours
{
    public class JointBounceStabilizerBehaviour : MonoBehaviour
    {
        protected float _suppressForce;
        protected float _distTreshold;
    }
}
