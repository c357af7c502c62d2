// Stand-in for Spine's runtime (spine-unity): plays animation data and draws nothing.
namespace Spine.Unity.Modules
{
    // Draws a part of a skeleton's slots with the MeshRenderer on its object.
    public class SkeletonPartsRenderer : UnityEngine.MonoBehaviour
    {
        public UnityEngine.MeshRenderer MeshRenderer
        {
            get { return GetComponent<UnityEngine.MeshRenderer>(); }
        }
    }
}
