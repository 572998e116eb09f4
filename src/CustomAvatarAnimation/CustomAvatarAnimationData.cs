/*
 * The data of a custom avatar animation as it comes from the content pipeline: its name, its
 * length and its keyframes, which a CustomAvatarAnimationPlayer plays.
 */
using System;
using System.Collections.Generic;

namespace CustomAvatarAnimation
{
    public class CustomAvatarAnimationData
    {
        public string Name { get; set; }

        public TimeSpan Length { get; set; }

        public List<Keyframe> Keyframes { get; set; }
    }
}
