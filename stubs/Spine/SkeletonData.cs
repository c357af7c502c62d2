// Stand-in for Spine's runtime (spine-csharp): plays animation data and draws nothing.
using System.Collections.Generic;

namespace Spine
{
    // The skeleton's animations and the events they key.
    public class SkeletonData
    {
        internal List<Animation> animations = new List<Animation>();
        internal List<EventData> events = new List<EventData>();

        // Returns null when there is no animation of that name.
        public Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in animations)
            {
                if (animation.name == animationName)
                {
                    return animation;
                }
            }
            return null;
        }

        // Returns null when there is no event of that name.
        public EventData FindEvent(string eventDataName)
        {
            foreach (EventData eventData in events)
            {
                if (eventData.name == eventDataName)
                {
                    return eventData;
                }
            }
            return null;
        }
    }
}
