// Stand-in for Spine's runtime (the Esoteric Software animation library): the animation state and
// its tracks. SetAnimation puts a new TrackEntry on a track, replacing the old one without raising
// anything for it. As time passes, an entry raises its animation's events (the prefab's "events")
// half way through the animation and Complete at its end: once for a one-shot entry, every loop for
// a looping one. ClearTrack/ClearTracks take entries off, and they raise nothing after that.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class AnimationStateData
    {
        readonly SkeletonData data;
        internal readonly Dictionary<(string, string), float> mixes = new Dictionary<(string, string), float>();
        internal AnimationStateData(SkeletonData data) { this.data = data; }

        /// <summary>Kept only: the stand-in switches animations at once.</summary>
        public void SetMix(string fromName, string toName, float duration)
        {
            Find(data, fromName);
            Find(data, toName);
            mixes[(fromName, toName)] = duration;
        }

        internal static Animation Find(SkeletonData data, string name) =>
            data.FindAnimation(name) ?? throw new ArgumentException("Animation not found: " + name, nameof(name));
    }

    public class Event
    {
        readonly string name;
        internal Event(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public class TrackEntry
    {
        internal readonly int track;
        internal readonly Animation animation;
        internal float time;
        internal bool eventsRaised, completed;
        public bool Loop { get; }

        internal TrackEntry(int track, Animation animation, bool loop)
        {
            this.track = track;
            this.animation = animation;
            Loop = loop;
        }

        public override string ToString() => animation.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        internal AnimationState(SkeletonData data) { this.data = data; }

        /// <summary>Throws, as Spine does, when the skeleton has no animation of that name.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(trackIndex, AnimationStateData.Find(data, animationName), loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }

        public void ClearTracks() => tracks.Clear();

        /// <summary>Advances every entry by <paramref name="delta"/> seconds of animation time. A
        /// handler may change the tracks: an entry taken off raises nothing more, and an entry set
        /// during this update starts advancing with the next one.</summary>
        internal void Update(float delta)
        {
            if (delta <= 0) return;
            foreach (var entry in tracks.Where(e => e != null).ToList())
            {
                if (!Current(entry)) continue;
                float last = entry.time, now = entry.time += delta, d = entry.animation.duration;
                bool events, complete;
                if (entry.Loop)
                {
                    // Once per update at most, as Spine does, even if a short animation looped more than once.
                    events = d <= 0 || Math.Floor((now - d / 2) / d) > Math.Floor((last - d / 2) / d);
                    complete = d <= 0 || Math.Floor(now / d) > Math.Floor(last / d);
                }
                else
                {
                    events = !entry.eventsRaised && now >= d / 2;
                    complete = !entry.completed && now >= d;
                    entry.eventsRaised |= events;
                    entry.completed |= complete;
                }
                if (events)
                    foreach (var name in entry.animation.events)
                        if (Current(entry)) Event?.Invoke(entry, new Spine.Event(name));
                if (complete && Current(entry)) Complete?.Invoke(entry);
            }
        }

        bool Current(TrackEntry entry) => entry.track < tracks.Count && tracks[entry.track] == entry;
    }
}
