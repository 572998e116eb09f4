/*
 * Builds an AvatarAnimationEx from a content stream. The stream holds a frame count, a curve count
 * and then, for each of 71 bones, a per-bone matrix count followed by that many matrices. Each
 * matrix is split into a rotation quaternion and a translation. Frames past a bone's stored count
 * are padded with identity rotation and zero translation, so every bone ends up with exactly
 * frameCount entries.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AvatarAnimationCustom
{
    public class AvatarAnimationReader : Microsoft.Xna.Framework.Content.ContentTypeReader<AvatarAnimationEx>
    {
        /// <summary>
        /// Sets both the size of the frame array and the number of bone blocks read, so it must
        /// match how the asset was written.
        /// </summary>
        public const int BoneCount = 71;

        protected override AvatarAnimationEx Read(ContentReader input, AvatarAnimationEx existingInstance)
        {
            int frameCount = input.ReadInt32();

            AvatarAnimationEx.SFrame[] frames = new AvatarAnimationEx.SFrame[BoneCount];

            Matrix m;

            // Only its sign matters here: when it is zero or negative, no bone blocks are read and
            // the array is returned unfilled.
            int curveCount = input.ReadInt32();

            if (curveCount > 0)
            {
                for (int bone = 0; bone < frames.Length; bone++)
                {
                    // Number of matrices stored for this bone. For example, with frameCount 30 and
                    // count 10, indices 10 to 29 get identity rotation and zero translation.
                    int count = input.ReadInt32();
                    frames[bone] = new AvatarAnimationEx.SFrame();
                    frames[bone].translation = new Vector3[frameCount];
                    frames[bone].rotation = new Quaternion[frameCount];

                    for (int index = 0; index < frameCount; index++)
                    {
                        if (index < count)
                        {
                            m = input.ReadMatrix();
                            // Only the rotation and the translation part of each matrix are kept.
                            frames[bone].rotation[index] = Quaternion.CreateFromRotationMatrix(m);
                            frames[bone].translation[index] = m.Translation;
                        }
                        else
                        {
                            frames[bone].rotation[index] = Quaternion.Identity;
                            frames[bone].translation[index] = Vector3.Zero;
                        }
                    }
                }
            }

            return new AvatarAnimationEx(frames, frameCount);
        }
    }
}
