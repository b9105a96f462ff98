// Stand-in for Spine's Unity runtime (no Spine here): SkeletonGraphic takes the animations set per track, plays and draws nothing.
namespace Spine
{
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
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
