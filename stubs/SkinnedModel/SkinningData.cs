// Replacement for the XNA skinned-model sample runtime, written from the game's calls.
// Public get/set properties and a parameterless constructor let MonoGame's reflective
// content reader and writer handle these types without a custom ContentTypeReader.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>The skeleton and animation clips of a skinned model, stored in Model.Tag.</summary>
    public class SkinningData
    {
        public SkinningData() { }

        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        public Dictionary<string, AnimationClip> AnimationClips { get; set; }

        /// <summary>Each bone's transform relative to its parent, in bind pose.</summary>
        public List<Matrix> BindPose { get; set; }

        /// <summary>Each bone's inverse absolute transform, in bind pose.</summary>
        public List<Matrix> InverseBindPose { get; set; }

        /// <summary>Parent index of each bone; -1 for the root. Parents come before children.</summary>
        public List<int> SkeletonHierarchy { get; set; }
    }

    /// <summary>An animation: keyframes sorted by time.</summary>
    public class AnimationClip
    {
        public AnimationClip() { }

        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration { get; set; }

        public List<Keyframe> Keyframes { get; set; }
    }

    /// <summary>A bone's transform (relative to its parent) from a given time on.</summary>
    public class Keyframe
    {
        public Keyframe() { }

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; set; }

        public TimeSpan Time { get; set; }

        public Matrix Transform { get; set; }
    }
}
