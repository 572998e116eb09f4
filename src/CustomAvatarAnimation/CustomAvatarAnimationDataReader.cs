/*
 * Content reader of CustomAvatarAnimationData: the name, the length in ticks, the number of
 * keyframes and, for each, its bone, its time in ticks and its matrix.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input,
                                                          CustomAvatarAnimationData existingInstance)
        {
            CustomAvatarAnimationData data = new CustomAvatarAnimationData();

            data.Name = input.ReadString();
            data.Length = new TimeSpan(input.ReadInt64());
            data.Keyframes = new List<Keyframe>();

            int count = input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                Keyframe keyframe = new Keyframe();
                keyframe.Bone = input.ReadInt32();
                keyframe.Time = new TimeSpan(input.ReadInt64());
                keyframe.Transform = input.ReadMatrix();
                data.Keyframes.Add(keyframe);
            }

            return data;
        }
    }
}
