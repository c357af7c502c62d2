// Stand-in for Spine's runtime (spine-csharp): plays animation data and draws nothing.
namespace Spine
{
    // An animation playing on one track of an AnimationState.
    public class TrackEntry
    {
        internal Animation animation;
        internal int trackIndex;
        internal bool loop;
        // Seconds played, not wrapped by loops.
        internal float trackTime;
        internal float mixDuration;
        // Set by the first update, which also raises the events keyed at time 0.
        internal bool started;

        public TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            this.trackIndex = trackIndex;
            this.animation = animation;
            this.loop = loop;
        }

        public Animation Animation
        {
            get { return animation; }
        }

        // Kept and ignored: nothing is blended.
        public float MixDuration
        {
            set { mixDuration = value; }
        }

        public bool IsComplete
        {
            get { return trackTime >= animation.duration; }
        }
    }
}
