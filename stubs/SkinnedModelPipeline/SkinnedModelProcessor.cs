// Replacement for the XNA skinned-model sample's content processor, for MonoGame's mgcb.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace SkinnedModelPipeline
{
    /// <summary>
    /// Builds a skinned model: stores the skeleton and the root bone's animations as
    /// SkinningData in Model.Tag and draws every mesh with SkinnedEffect.
    /// </summary>
    [ContentProcessor(DisplayName = "Skinned Model Processor")]
    public class SkinnedModelProcessor : ModelProcessor
    {
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            BoneContent skeleton = MeshHelper.FindSkeleton(input);
            if (skeleton == null)
                throw new InvalidContentException("Input skeleton not found.", input.Identity);

            // Bake the transforms of nodes outside the skeleton into their meshes.
            FlattenTransforms(input, skeleton);

            // The flattened skeleton gives the bone order that ModelProcessor also uses for
            // BlendIndices, including any extra root bone (e.g. assimp's $dummy_root).
            IList<BoneContent> bones = MeshHelper.FlattenSkeleton(skeleton);
            if (bones.Count > SkinnedEffect.MaxBones)
                throw new InvalidContentException(string.Format(
                    "Skeleton has {0} bones, but SkinnedEffect supports at most {1}.",
                    bones.Count, SkinnedEffect.MaxBones), input.Identity);

            var bindPose = new List<Matrix>();
            var inverseBindPose = new List<Matrix>();
            var hierarchy = new List<int>();
            var boneIndices = new Dictionary<string, int>();
            foreach (BoneContent bone in bones)
            {
                boneIndices[bone.Name] = bindPose.Count;
                bindPose.Add(bone.Transform);
                inverseBindPose.Add(Matrix.Invert(bone.AbsoluteTransform));
                hierarchy.Add(bones.IndexOf(bone.Parent as BoneContent));
            }

            var clips = new Dictionary<string, AnimationClip>();
            foreach (KeyValuePair<string, AnimationContent> animation in skeleton.Animations)
                clips.Add(animation.Key, ProcessAnimation(animation.Value, boneIndices, input.Identity));
            if (clips.Count == 0)
                throw new InvalidContentException("Input file does not contain any animations.", input.Identity);

            ModelContent model = base.Process(input, context);
            model.Tag = new SkinningData(clips, bindPose, inverseBindPose, hierarchy);
            return model;
        }

        private static AnimationClip ProcessAnimation(AnimationContent animation,
            Dictionary<string, int> boneIndices, ContentIdentity identity)
        {
            var keyframes = new List<Keyframe>();
            foreach (KeyValuePair<string, AnimationChannel> channel in animation.Channels)
            {
                if (!boneIndices.TryGetValue(channel.Key, out int boneIndex))
                    throw new InvalidContentException(string.Format(
                        "Animation channel for unknown bone '{0}'.", channel.Key), identity);
                foreach (AnimationKeyframe keyframe in channel.Value)
                    keyframes.Add(new Keyframe(boneIndex, keyframe.Time, keyframe.Transform));
            }

            // OrderBy is stable: keyframes at the same time keep their order.
            List<Keyframe> sorted = keyframes.OrderBy(k => k.Time).ToList();

            if (sorted.Count == 0 || animation.Duration <= TimeSpan.Zero)
                throw new InvalidContentException(string.Format(
                    "Animation '{0}' has no keyframes or no duration.", animation.Name), identity);

            return new AnimationClip(animation.Duration, sorted);
        }

        /// <summary>Bakes node transforms outside the skeleton into the geometry.</summary>
        private static void FlattenTransforms(NodeContent node, BoneContent skeleton)
        {
            foreach (NodeContent child in node.Children)
            {
                if (child == skeleton)
                    continue;
                MeshHelper.TransformScene(child, child.Transform);
                child.Transform = Matrix.Identity;
                FlattenTransforms(child, skeleton);
            }
        }

        /// <summary>
        /// Importers such as OpenAssetImporter give a plain MaterialContent, so build a
        /// SkinnedMaterialContent here, keeping the diffuse texture and colours.
        /// </summary>
        protected override MaterialContent ConvertMaterial(MaterialContent material, ContentProcessorContext context)
        {
            var skinned = new SkinnedMaterialContent { Name = material.Name, Identity = material.Identity };
            if (material.Textures.TryGetValue(BasicMaterialContent.TextureKey, out ExternalReference<TextureContent> texture))
                skinned.Texture = texture;
            if (material is BasicMaterialContent basic)
            {
                skinned.DiffuseColor = basic.DiffuseColor;
                skinned.EmissiveColor = basic.EmissiveColor;
                skinned.SpecularColor = basic.SpecularColor;
                skinned.SpecularPower = basic.SpecularPower;
                skinned.Alpha = basic.Alpha;
            }
            return base.ConvertMaterial(skinned, context);
        }
    }
}
