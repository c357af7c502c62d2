// Stand-in for Spine's runtime (spine-unity): plays animation data and draws nothing.
namespace Spine.Unity
{
    // Plays its skeleton data's animations, advancing them each frame.
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool initialFlipX;

        // Not serialized: each copy of the object makes its own on first use.
        private AnimationState animationState;
        private Skeleton skeletonInstance;

        public AnimationState state
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new AnimationState(skeletonDataAsset.GetSkeletonData());
                }
                return animationState;
            }
        }

        public Skeleton skeleton
        {
            get
            {
                if (skeletonInstance == null)
                {
                    skeletonInstance = new Skeleton();
                    skeletonInstance.FlipX = initialFlipX;
                }
                return skeletonInstance;
            }
        }

        void Update()
        {
            // Nothing plays until the state is first asked for.
            if (animationState != null)
            {
                animationState.Update(UnityEngine.Time.deltaTime);
            }
        }
    }
}
