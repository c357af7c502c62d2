// Stand-in for Spine's runtime (spine-csharp): plays animation data and draws nothing.
namespace Spine
{
    // A named event that animations key at their times.
    public class EventData
    {
        internal string name;

        public EventData(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }

    // An event keyed at a time of an animation; raised when the track time crosses it.
    public class Event
    {
        internal EventData data;
        internal float time;

        public Event(float time, EventData data)
        {
            this.time = time;
            this.data = data;
        }

        public EventData Data
        {
            get { return data; }
        }
    }
}
