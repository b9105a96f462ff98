// Stand-in for BzKovSoft Active Ragdoll (no physics ragdoll here): keeps its settings; ragdolling moves SA_Character/Hips_jnt under SA_Character/ragdollRoot.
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

        // true: the skeleton (and everything attached to its joints) is re-parented to
        // SA_Character/ragdollRoot/Hips_jnt, the path the game looks up once ragdolled; false moves it back.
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
                Transform character = transform.Find("SA_Character");
                if (character == null)
                {
                    return;
                }
                Transform root = character.Find("ragdollRoot");
                if (value)
                {
                    Transform hips = character.Find("Hips_jnt");
                    if (root == null)
                    {
                        root = new GameObject("ragdollRoot").transform;
                        root.SetParent(character, false);
                    }
                    if (hips != null)
                    {
                        hips.SetParent(root, true);
                    }
                }
                else if (root != null)
                {
                    Transform hips = root.Find("Hips_jnt");
                    if (hips != null)
                    {
                        hips.SetParent(character, true);
                    }
                }
            }
        }
    }
}
