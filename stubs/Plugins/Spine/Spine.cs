// Stand-in for the Spine runtime (Spine, Spine.Unity; Esoteric Software): SkeletonGraphic and SkeletonAnimation
// keep an AnimationState whose tracks play the animations the code sets, over the engine's simulated time, and raise
// Start when an animation is set and Complete at the end of each run (of each loop when looping). Nothing is drawn.
// No skeleton data is shipped, so every animation lasts DefaultDuration (1 s).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        internal const float DefaultDuration = 1f;
        public readonly string name;
        internal Animation(string name) { this.name = name; }
        internal float Duration => DefaultDuration;
    }

    public class TrackEntry
    {
        public readonly Animation animation;
        internal readonly bool loop;
        internal float trackTime;
        internal int runsDone;
        public event AnimationState.TrackEntryDelegate Complete;

        internal TrackEntry(Animation animation, bool loop) { this.animation = animation; this.loop = loop; }

        internal void RaiseComplete() { Complete?.Invoke(this); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public event TrackEntryDelegate Start;

        /// <summary>Plays the named animation on the track at once, replacing what it played.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(new Animation(animationName), loop);
            tracks[trackIndex] = entry;
            Start?.Invoke(entry);
            return entry;
        }

        /// <summary>Moves every track on by delta seconds; Complete fires each time a run of the animation ends.</summary>
        internal void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
            {
                if (!entry.loop && entry.runsDone > 0) continue;
                entry.trackTime += delta;
                float duration = entry.animation.Duration;
                while (entry.trackTime >= duration * (entry.runsDone + 1) && (entry.loop || entry.runsDone == 0))
                {
                    entry.runsDone++;
                    entry.RaiseComplete();
                    if (duration <= 0) break;
                }
            }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton in the UI; its animation state runs while it is active and enabled.</summary>
    public class SkeletonGraphic : UnityEngine.UI.Graphic
    {
        AnimationState state;
        public AnimationState AnimationState => state ?? (state = new AnimationState());
        void Update() { AnimationState.Update(Time.deltaTime); }
    }

    /// <summary>A skeleton in the scene; its animation state runs while it is active and enabled.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        AnimationState state;
        public AnimationState AnimationState => state ?? (state = new AnimationState());
        void Update() { AnimationState.Update(Time.deltaTime); }
    }
}
