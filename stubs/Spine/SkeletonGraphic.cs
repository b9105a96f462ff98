// Stand-in for Spine's Unity runtime (no Spine here): SkeletonGraphic keeps the animation names set per track, draws nothing.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        readonly Dictionary<int, string> current = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            current[trackIndex] = animationName;
        }

        // Host/tests: the animation last set on the track (null if none).
        public string CurrentName(int trackIndex)
        {
            string name;
            return current.TryGetValue(trackIndex, out name) ? name : null;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        public float timeScale = 1;

        Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new Spine.AnimationState();
                }
                return state;
            }
        }
    }
}
