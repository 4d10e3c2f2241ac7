// Stand-in for the Spine runtime's AnimationState, TrackEntry, Animation, Event and EventData (namespace Spine),
// over a blank skeleton: every animation lasts 1 s. Tracks advance by the time the owning component gives them,
// times the state's and the entry's TimeScale; Complete fires at the end of each loop (once for a non-looping
// entry, which then holds its last frame); an entry queued by AddAnimation takes over after the current one
// completes (plus its delay). Keyed events come only from the device (FireKeyedEvent on the component).
// Fields the real runtime keeps internal (animation, name, duration, data, intValue, stringValue) are public here.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;
        public float TimeScale { get; set; } = 1;

        const float Epsilon = 1e-4f;
        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(data.FindAnimation(animationName), loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        // delay <= 0: after the last queued entry completes (its current loop for a looping one), plus delay
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;
            float d = last.animation.duration;
            if (delay <= 0) delay += last.loop ? d * (1 + (int)(last.time / d)) : Math.Max(d, last.time);
            last.next = new TrackEntry(data.FindAnimation(animationName), loop) { delay = delay };
            return last.next;
        }

        public void ClearTracks() => tracks.Clear();

        internal void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float before = e.time + Epsilon, d = e.animation.duration;
                e.time += delta * e.TimeScale;
                float now = e.time + Epsilon; // frames of 1/30 s add up to whole seconds
                int completes = e.loop ? (int)(now / d) - (int)(before / d) : before < d && now >= d ? 1 : 0;
                for (; completes > 0 && GetCurrent(i) == e; completes--)
                    if (Complete != null) Complete(e);
                TrackEntry next = e.next;
                if (next != null && GetCurrent(i) == e && now >= next.delay)
                {
                    next.time = e.time - next.delay;
                    tracks[i] = next;
                }
            }
        }

        // a keyed event, as the art would fire it, for the first playing track
        internal void FireEvent(Event e)
        {
            if (Event != null) Event(tracks.Find(t => t != null), e);
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal bool loop;
        public float TimeScale { get; set; } = 1;
        internal float time, delay;
        internal TrackEntry next;

        internal TrackEntry(Animation animation, bool loop) { this.animation = animation; this.loop = loop; }

        public Animation Animation => animation;
    }

    public class Animation
    {
        public string name;
        public float duration;

        internal Animation(string name, float duration) { this.name = name; this.duration = duration; }

        public float Duration => duration;
    }

    public class Event
    {
        public EventData data;
        public int intValue;
        public string stringValue;

        internal Event(EventData data) { this.data = data; }

        public EventData Data => data;
        public string String => stringValue;
    }

    public class EventData
    {
        public string name;

        internal EventData(string name) { this.name = name; }

        public string Name => name;
    }
}
