/*
 * An avatar animation read from a binary asset by AvatarAnimationReader: for each of the 71 bones
 * of an avatar, one rotation and one translation per frame. It plays at a fixed rate of 30 frames
 * per second; BoneTransforms holds the 71 bone matrices of the current frame (identity for a bone
 * with no frames). An animation with no frames is at its end at once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarAnimationCustom
{
    public class AvatarAnimationEx
    {
        /// <summary>
        /// Track of one bone: its rotation and translation in every frame.
        /// </summary>
        public class SFrame
        {
            public Vector3[] translation;
            public Quaternion[] rotation;
        }

        private const int BoneCount = 71;

        // Frames played per second
        private const float FramesPerSecond = 30.0f;

        private SFrame[] frames;
        private int frameCount;

        private TimeSpan currentPosition = TimeSpan.Zero;
        private int currentFrame = 0;

        private Matrix[] boneTransforms = new Matrix[BoneCount];

        public AvatarAnimationEx(SFrame[] frames, int frameCount)
        {
            this.frames = frames;
            this.frameCount = frameCount;
            Reset();
        }

        /// <summary>
        /// Bone matrices of the current frame
        /// </summary>
        public IList<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        /// <summary>
        /// Advances the animation; at the end it starts again if loop is true, otherwise it stays
        /// on the last frame.
        /// </summary>
        public void Update(TimeSpan elapsedTime, bool loop)
        {
            currentPosition += elapsedTime;

            int frame = (int)(currentPosition.TotalSeconds * FramesPerSecond);

            if (frame >= frameCount)
            {
                if (loop && frameCount > 0)
                {
                    currentPosition = TimeSpan.FromSeconds(
                        currentPosition.TotalSeconds % (frameCount / FramesPerSecond));
                    frame = Math.Min((int)(currentPosition.TotalSeconds * FramesPerSecond),
                                     frameCount - 1);
                }
                else
                {
                    frame = Math.Max(frameCount - 1, 0);
                }
            }

            currentFrame = frame;
            UpdateBoneTransforms();
        }

        /// <summary>
        /// True once the animation has reached its last frame
        /// </summary>
        public bool EndState()
        {
            return currentFrame >= frameCount - 1;
        }

        /// <summary>
        /// Rewinds the animation to its first frame
        /// </summary>
        public void Reset()
        {
            currentPosition = TimeSpan.Zero;
            currentFrame = 0;
            UpdateBoneTransforms();
        }

        private void UpdateBoneTransforms()
        {
            for (int bone = 0; bone < BoneCount; bone++)
            {
                SFrame track = (frames != null && bone < frames.Length) ? frames[bone] : null;

                if (track == null || track.rotation == null || track.translation == null ||
                    currentFrame >= track.rotation.Length || currentFrame >= track.translation.Length)
                {
                    boneTransforms[bone] = Matrix.Identity;
                }
                else
                {
                    boneTransforms[bone] = Matrix.CreateFromQuaternion(track.rotation[currentFrame]);
                    boneTransforms[bone].Translation = track.translation[currentFrame];
                }
            }
        }
    }
}
