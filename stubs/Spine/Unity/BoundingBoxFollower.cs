// Stand-in for Spine's runtime (spine-unity): plays animation data and draws nothing.
namespace Spine.Unity
{
    // Marks a hitbox child that follows a bounding box of the skeleton.
    public class BoundingBoxFollower : UnityEngine.MonoBehaviour
    {
    }
}
