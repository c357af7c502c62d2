// Stand-in for Spine's runtime (spine-csharp): plays animation data and draws nothing.
using System.Collections.Generic;

namespace Spine
{
    // An animation of the skeleton: its name, its length in seconds and its events in time order.
    public class Animation
    {
        internal string name;
        internal float duration;
        internal List<Event> events = new List<Event>();

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name
        {
            get { return name; }
        }
    }
}
