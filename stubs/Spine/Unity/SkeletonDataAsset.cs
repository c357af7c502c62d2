// Stand-in for Spine's runtime (spine-unity): plays animation data and draws nothing.
using System;

namespace Spine.Unity
{
    // The skeleton's data: here only its animations and the events they key.
    public class SkeletonDataAsset : UnityEngine.ScriptableObject
    {
        private SkeletonData skeletonData = new SkeletonData();

        // Called by the host, which builds the data in place of Spine's exported file:
        // an animation of that many seconds with its events as name and time pairs in time order, e.g.
        // asset.AddAnimation("Idle", 1f).AddAnimation("Fist Attack", 0.8f, "AttackBegin", 0.3f, "AttackEnd", 0.5f).
        public SkeletonDataAsset AddAnimation(string name, float duration, params object[] eventsAsNameTimePairs)
        {
            Animation animation = new Animation(name, duration);
            for (int i = 0; i < eventsAsNameTimePairs.Length; i += 2)
            {
                string eventName = (string)eventsAsNameTimePairs[i];
                float time = Convert.ToSingle(eventsAsNameTimePairs[i + 1]);
                EventData eventData = skeletonData.FindEvent(eventName);
                if (eventData == null)
                {
                    eventData = new EventData(eventName);
                    skeletonData.events.Add(eventData);
                }
                animation.events.Add(new Event(time, eventData));
            }
            skeletonData.animations.Add(animation);
            return this;
        }

        /// <summary>
        /// Spine's own version is public, takes a quiet flag and loads the exported file. This one
        /// returns what AddAnimation built.
        /// </summary>
        internal SkeletonData GetSkeletonData()
        {
            return skeletonData;
        }
    }
}
