// Stand-in for Spine's runtime (spine-unity): plays animation data and draws nothing.
namespace Spine.Unity
{
    // Follows a bone of its actor's skeleton: the bone stands where the child is placed, mirrored while the
    // skeleton is flipped.
    public class BoneFollower : UnityEngine.MonoBehaviour
    {
        private float boneX;
        private SkeletonAnimation skeletonAnimation;

        void Awake()
        {
            boneX = transform.localPosition.x;
            skeletonAnimation = transform.parent.GetComponentInChildren<SkeletonAnimation>();
        }

        void LateUpdate()
        {
            UnityEngine.Vector3 position = transform.localPosition;
            position.x = skeletonAnimation.skeleton.FlipX ? -boneX : boneX;
            transform.localPosition = position;
        }
    }
}
