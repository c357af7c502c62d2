// Stand-in for Spine's runtime (spine-csharp): plays animation data and draws nothing.
namespace Spine
{
    // The posed skeleton: here only which way it faces.
    public class Skeleton
    {
        public bool FlipX { get; set; }
    }
}
