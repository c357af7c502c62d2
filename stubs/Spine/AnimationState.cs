// Stand-in for Spine's runtime (spine-csharp): plays animation data and draws nothing.
using System;
using System.Collections.Generic;

namespace Spine
{
    // Plays animations on numbered tracks, raising their events, completions and ends.
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryEventDelegate Event;
        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;

        private SkeletonData data;
        private List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        // Replaces the track's entry (raising End for the old one) and returns the new one.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }

            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry current = tracks[trackIndex];
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            tracks[trackIndex] = entry;
            if (current != null && End != null)
            {
                End(current);
            }
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            if (trackIndex >= tracks.Count)
            {
                return null;
            }
            return tracks[trackIndex];
        }

        // Advances every track by delta seconds.
        public void Update(float delta)
        {
            // Handlers may set animations meanwhile: go over the tracks as they were,
            // skipping the entries already replaced.
            foreach (TrackEntry entry in tracks.ToArray())
            {
                if (entry != null && tracks[entry.trackIndex] == entry)
                {
                    UpdateEntry(entry, delta);
                }
            }
        }

        private void UpdateEntry(TrackEntry entry, float delta)
        {
            // The first update also raises the events keyed at time 0.
            float last = entry.started ? entry.trackTime : -1;
            float time = entry.trackTime + delta;
            float duration = entry.animation.duration;
            entry.started = true;
            entry.trackTime = time;

            // A looping entry goes over each loop the step reaches; any other plays once,
            // completes once and stays on its last frame.
            int firstLoop = 0;
            int lastLoop = 0;
            if (entry.loop && duration > 0)
            {
                firstLoop = (int)(Math.Max(last, 0) / duration);
                lastLoop = (int)(time / duration);
            }
            for (int i = firstLoop; i <= lastLoop; i++)
            {
                float start = i * duration;
                foreach (Spine.Event e in entry.animation.events)
                {
                    float at = start + e.time;
                    if (at > last && at <= time)
                    {
                        if (Event != null)
                        {
                            Event(entry, e);
                        }
                        if (tracks[entry.trackIndex] != entry)
                        {
                            return;
                        }
                    }
                }

                // A looping entry of no length completes on every update.
                float end = start + duration;
                if ((end > last || (entry.loop && duration == 0)) && end <= time)
                {
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                    if (tracks[entry.trackIndex] != entry)
                    {
                        return;
                    }
                }
            }
        }
    }
}
