// Stand-in for the XNA Framework 3.1, written for this game: avatars. Descriptions are valid,
// renderers are loaded at once and draw nothing, preset animations have a length, advance with
// Update and give 71 identity bone transforms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Celebrate, Clap, FemaleConfused,
        FemaleIdleLookAround, FemaleIdleShiftWeight, FemaleLaugh, FemaleShocked,
        MaleLaugh, MaleSurprised,
        Stand0, Stand1, Stand2, Stand3, Stand4, Stand5, Stand6, Stand7, Wave,
    }

    public struct AvatarExpression
    {
    }

    public class AvatarDescription
    {
        public AvatarDescription(byte[] data) { }

        /// <summary>
        /// Every call gives a description built from the same zeroed bytes, never a random avatar
        /// as in XNA.
        /// </summary>
        public static AvatarDescription CreateRandom() { return new AvatarDescription(new byte[1000]); }

        public bool IsValid { get { return true; } }
    }

    internal static class AvatarSkeleton
    {
        internal const int BoneCount = 71;

        internal static ReadOnlyCollection<Matrix> Identities()
        {
            Matrix[] bones = new Matrix[BoneCount];
            for (int i = 0; i < bones.Length; i++) bones[i] = Matrix.Identity;
            return new ReadOnlyCollection<Matrix>(bones);
        }
    }

    public class AvatarRenderer : IDisposable
    {
        public AvatarRenderer(AvatarDescription avatarDescription) : this(avatarDescription, true) { }
        /// <summary>
        /// useLoadingEffect is ignored here; in XNA it chooses whether a loading effect shows while
        /// the avatar loads.
        /// </summary>
        public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect)
        {
            if (avatarDescription == null) throw new ArgumentNullException("avatarDescription");
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            AmbientLightColor = new Vector3(0.55f);
            LightColor = new Vector3(0.4f);
            LightDirection = Vector3.Down;
        }

        public bool IsLoaded { get { return true; } }
        public bool IsDisposed { get; private set; }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 LightDirection { get; set; }

        // Accepts any bone list, null included, and draws nothing.
        public void Draw(IList<Matrix> bones, AvatarExpression expression) { }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public class AvatarAnimation
    {
        private static readonly TimeSpan PresetLength = TimeSpan.FromSeconds(2);
        private static readonly ReadOnlyCollection<Matrix> boneTransforms = AvatarSkeleton.Identities();
        private TimeSpan currentPosition = TimeSpan.Zero;

        /// <summary>
        /// The preset is ignored, so every preset gets the same two-second length and identity
        /// pose, while in XNA each preset has its own length and moving bones.
        /// </summary>
        public AvatarAnimation(AvatarAnimationPreset animationPreset) { }

        public TimeSpan Length { get { return PresetLength; } }
        public ReadOnlyCollection<Matrix> BoneTransforms { get { return boneTransforms; } }
        public AvatarExpression Expression { get { return new AvatarExpression(); } }
        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = currentPosition + elapsedAnimationTime;
            if (position >= PresetLength)
            {
                if (loop) position = TimeSpan.FromTicks(position.Ticks % PresetLength.Ticks);
                else position = PresetLength;
            }
            else if (position < TimeSpan.Zero)
            {
                if (loop) position = TimeSpan.FromTicks(PresetLength.Ticks + position.Ticks % PresetLength.Ticks);
                else position = TimeSpan.Zero;
            }
            currentPosition = position;
        }
    }
}
