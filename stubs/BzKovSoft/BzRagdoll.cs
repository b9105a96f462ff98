// Stand-in for BzKovSoft Active Ragdoll (no physics ragdoll here): keeps its settings; ragdolling moves RagdollRigid (the hips) under a ragdollRoot made beside it, and back.
using UnityEngine;

namespace BzKovSoft.ActiveRagdoll
{
    public class BzRagdoll : MonoBehaviour
    {
        bool ragdolled;

        public bool IsConnected { get; set; }
        public bool ConvertOnStart { get; set; }
        public Rigidbody RagdollRigid { get; set; }
        public Rigidbody[] AttachedLimbs { get; set; }
        public float JointSpringRoot { get; set; }
        public float JointSpringAttach { get; set; }
        public float JointSpring { get; set; }

        // true: the hips (and everything attached to the joints below) go under a "ragdollRoot" made under the hips'
        // parent; false moves them back to that parent.
        public bool IsRagdolled
        {
            get { return ragdolled; }
            set
            {
                if (value == ragdolled)
                {
                    return;
                }
                ragdolled = value;
                if (RagdollRigid == null)
                {
                    return;
                }
                Transform hips = RagdollRigid.transform;
                if (value)
                {
                    Transform root = hips.parent.Find("ragdollRoot");
                    if (root == null)
                    {
                        root = new GameObject("ragdollRoot").transform;
                        root.SetParent(hips.parent, false);
                    }
                    hips.SetParent(root, true);
                }
                else if (hips.parent.name == "ragdollRoot")
                {
                    hips.SetParent(hips.parent.parent, true);
                }
            }
        }
    }
}
