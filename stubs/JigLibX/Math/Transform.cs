// Stand-in for JigLibX (JigLibX.Math.Transform), handing its physics to Jitter2.
using Microsoft.Xna.Framework;

namespace JigLibX.Math
{
    /// <summary>A position and an orientation (rotation only).</summary>
    public struct Transform
    {
        public Vector3 Position;
        public Matrix Orientation;

        public Transform(Vector3 position, Matrix orientation)
        {
            Position = position;
            Orientation = orientation;
        }
    }
}
