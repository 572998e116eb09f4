/*
 * Plays a custom avatar animation made of keyframes: every bone takes the transform of its latest
 * keyframe at or before CurrentPosition, and is identity before its first one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationPlayer
    {
        private const int BoneCount = 71;

        private string name;
        private TimeSpan length;
        private List<Keyframe> keyframes;

        private TimeSpan currentPosition = TimeSpan.Zero;
        private Matrix[] boneTransforms = new Matrix[BoneCount];

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            this.name = name;
            this.length = length;
            this.keyframes = keyframes;
            UpdateBoneTransforms();
        }

        public IList<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        public TimeSpan Length
        {
            get { return length; }
        }

        /// <summary>
        /// Advances the animation; at the end it starts again if loop is true, otherwise it stays
        /// at its length.
        /// </summary>
        public void Update(TimeSpan elapsedTime, bool loop)
        {
            currentPosition += elapsedTime;

            if (currentPosition >= length)
            {
                if (loop && length > TimeSpan.Zero)
                {
                    currentPosition = TimeSpan.FromTicks(currentPosition.Ticks % length.Ticks);
                }
                else
                {
                    currentPosition = length;
                }
            }

            UpdateBoneTransforms();
        }

        private void UpdateBoneTransforms()
        {
            for (int bone = 0; bone < BoneCount; bone++)
            {
                boneTransforms[bone] = Matrix.Identity;
            }

            if (keyframes == null)
                return;

            // The keyframes are in time order, so a later one overrides an earlier one.
            foreach (Keyframe keyframe in keyframes)
            {
                if (keyframe.Time > currentPosition)
                    break;
                if (keyframe.Bone >= 0 && keyframe.Bone < BoneCount)
                    boneTransforms[keyframe.Bone] = keyframe.Transform;
            }
        }
    }
}
