/*
 * One keyframe of a custom avatar animation: the transform a bone takes from a given time on.
 */
using System;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimation
{
    public class Keyframe
    {
        // Index of the bone (0 to 70)
        public int Bone;

        // Time at which the bone takes this transform
        public TimeSpan Time;

        // Transform of the bone
        public Matrix Transform;
    }
}
