// Stand-in for Spine's runtime (spine-unity): plays animation data and draws nothing.
namespace Spine.Unity
{
    // Marks a child that follows a bone of the skeleton.
    public class BoneFollower : UnityEngine.MonoBehaviour
    {
    }
}
