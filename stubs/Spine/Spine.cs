// Stand-in for the Spine runtime (skeletal animation): a SkeletonAnimation keeps its skin and its
// current animation; a non-looping animation ends (firing End) after a fixed plain time.
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public string Skin { get; private set; } = "default";
        public bool setupPose;
        /// <summary>
        /// Only the name is kept, no attachments change, and any name is accepted, whereas the
        /// Spine runtime's SetSkin by name throws when the skeleton data has no such skin.
        /// </summary>
        public void SetSkin(string skinName) { Skin = skinName; setupPose = false; }
        public void SetSlotsToSetupPose() { setupPose = true; }
    }

    public class TrackEntry
    {
        public string Animation { get; internal set; }
        public bool Loop { get; set; }
        public int TrackIndex { get; internal set; }
        public float Time { get; internal set; }
        public bool Ended { get; internal set; }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public TrackEntry Current { get; private set; }
        /// <summary>How long a non-looping animation lasts in this stand-in, in seconds at time scale 1.</summary>
        public const float PlainDuration = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (Current != null && !Current.Ended) End?.Invoke(this, Current.TrackIndex);
            Current = new TrackEntry { Animation = animationName, Loop = loop, TrackIndex = trackIndex };
            Start?.Invoke(this, trackIndex);
            return Current;
        }

        internal void Update(float delta)
        {
            if (Current == null || Current.Ended) return;
            Current.Time += delta;
            // Every non-looping animation ends after the same PlainDuration here, whereas in the
            // Spine runtime the length comes from that animation's duration in the skeleton data.
            if (!Current.Loop && Current.Time >= PlainDuration)
            {
                Current.Ended = true;
                End?.Invoke(this, Current.TrackIndex);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour, UnityEngine.Hosting.ICloneHook
    {
        string animationName;
        public bool loop;
        /// <summary>Setting it plays that animation on track 0.</summary>
        public string AnimationName
        {
            get { return animationName; }
            set { animationName = value; if (started && !string.IsNullOrEmpty(value)) state.SetAnimation(0, value, loop); }
        }
        bool started;
        public float timeScale = 1f;
        public Skeleton skeleton = new Skeleton();
        public AnimationState state = new AnimationState();
        public Skeleton Skeleton { get { return skeleton; } }
        public AnimationState AnimationState { get { return state; } }

        public void AfterClone() { var skin = skeleton.Skin; skeleton = new Skeleton(); skeleton.SetSkin(skin); state = new AnimationState(); }

        void Start()
        {
            started = true;
            if (!string.IsNullOrEmpty(AnimationName)) state.SetAnimation(0, AnimationName, loop);
        }

        void Update() { state.Update(Time.deltaTime * timeScale); }

        public override string HostState()
        {
            var current = state.Current;
            return UnityEngine.Camera.Join(base.HostState(), "skin " + skeleton.Skin, current != null ? "animation " + current.Animation + (current.Ended ? " (ended)" : "") : "",
                timeScale != 1f ? "timeScale " + timeScale : "");
        }
    }
}
