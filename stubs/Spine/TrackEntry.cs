// Stand-in for Spine's runtime (spine-csharp): plays animation data and draws nothing.
namespace Spine
{
    // An animation playing on one track of an AnimationState.
    public class TrackEntry
    {
        internal Animation animation;
        internal int trackIndex;
        internal bool loop;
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

        public int TrackIndex
        {
            get { return trackIndex; }
        }

        public bool Loop
        {
            get { return loop; }
            set { loop = value; }
        }

        // Seconds played, not wrapped by loops.
        public float TrackTime
        {
            get { return trackTime; }
            set { trackTime = value; }
        }

        // Kept and ignored: nothing is blended.
        public float MixDuration
        {
            get { return mixDuration; }
            set { mixDuration = value; }
        }

        public bool IsComplete
        {
            get { return trackTime >= animation.duration; }
        }
    }
}
