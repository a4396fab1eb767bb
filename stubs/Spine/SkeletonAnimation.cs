// Stand-in for the Spine runtime's SkeletonAnimation (Spine.Unity) and its AnimationState (Spine):
// the animation set on each track, whether it loops, and the time scale; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1;
        public Spine.AnimationState state = new Spine.AnimationState();
    }
}

namespace Spine
{
    public class Animation
    {
        public string Name { get; internal set; }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        // Sets the animation playing on a track, replacing the one there.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            tracks[trackIndex] = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation { Name = animationName }, Loop = loop };
    }
}
