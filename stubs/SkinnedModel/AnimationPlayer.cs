// Replacement for the XNA skinned-model sample runtime, written from the game's calls.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>Plays an AnimationClip and computes the skin transforms for SkinnedEffect.</summary>
    public class AnimationPlayer
    {
        private readonly SkinningData skinningData;
        private readonly Matrix[] boneTransforms;
        private readonly Matrix[] worldTransforms;
        private readonly Matrix[] skinTransforms;
        private AnimationClip currentClip;
        private TimeSpan currentTime;
        private int currentKeyframe;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int count = skinningData.BindPose.Count;
            boneTransforms = new Matrix[count];
            worldTransforms = new Matrix[count];
            skinTransforms = new Matrix[count];
            skinningData.BindPose.CopyTo(boneTransforms);
            // The bind pose is computed at once, while the XNA sample's arrays stay zero until the
            // first Update.
            UpdateWorldTransforms(Matrix.Identity);
            UpdateSkinTransforms();
        }

        public void StartClip(AnimationClip clip)
        {
            currentClip = clip;
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms);
        }

        /// <summary>Advances (or sets) the clip time and recomputes all transforms.</summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();
        }

        private void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (relativeToCurrentTime)
                time += currentTime;

            // Wrap into [0, Duration).
            long duration = currentClip.Duration.Ticks;
            // Any time is wrapped rather than rejected; the XNA sample throws
            // ArgumentOutOfRangeException outside [0, Duration). With duration 100 ticks, -30
            // gives -30, then 70.
            long ticks = duration > 0 ? time.Ticks % duration : 0;
            if (ticks < 0)
                ticks += duration;
            time = TimeSpan.FromTicks(ticks);

            // Going back in time: start again from the bind pose.
            if (time < currentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms);
            }

            currentTime = time;

            var keyframes = currentClip.Keyframes;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                Keyframe keyframe = keyframes[currentKeyframe];
                boneTransforms[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }
        }

        private void UpdateWorldTransforms(Matrix rootTransform)
        {
            var hierarchy = skinningData.SkeletonHierarchy;
            for (int bone = 0; bone < worldTransforms.Length; bone++)
            {
                int parent = hierarchy[bone];
                worldTransforms[bone] = parent < 0
                    ? boneTransforms[bone] * rootTransform
                    : boneTransforms[bone] * worldTransforms[parent];
            }
        }

        private void UpdateSkinTransforms()
        {
            var inverseBindPose = skinningData.InverseBindPose;
            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = inverseBindPose[bone] * worldTransforms[bone];
        }

        public Matrix[] GetSkinTransforms() => skinTransforms;
    }
}
