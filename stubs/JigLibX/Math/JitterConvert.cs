// Stand-in for JigLibX, handing its physics to Jitter2: conversions between XNA's math and
// Jitter2's (internal to the stand-in).
using Microsoft.Xna.Framework;
using Jitter2.LinearMath;

namespace JigLibX.Math
{
    internal static class JitterConvert
    {
        public static JVector ToJ(Vector3 v) { return new JVector(v.X, v.Y, v.Z); }
        public static Vector3 ToX(JVector v) { return new Vector3(v.X, v.Y, v.Z); }

        // XNA matrices act on row vectors (v * M); Jitter2's act on column vectors, so the
        // rotation part is transposed.
        public static JMatrix ToJMatrix(Matrix m)
        {
            return new JMatrix(m.M11, m.M21, m.M31,
                               m.M12, m.M22, m.M32,
                               m.M13, m.M23, m.M33);
        }

        /// <summary>The rotation of a matrix, with any scale and translation stripped.</summary>
        public static Matrix RotationOnly(Matrix m)
        {
            Vector3 r1 = new Vector3(m.M11, m.M12, m.M13);
            Vector3 r2 = new Vector3(m.M21, m.M22, m.M23);
            Vector3 r3 = new Vector3(m.M31, m.M32, m.M33);
            if (r1.LengthSquared() < 1e-12f || r2.LengthSquared() < 1e-12f || r3.LengthSquared() < 1e-12f)
                return Matrix.Identity;
            r1.Normalize();
            r2 = r2 - Vector3.Dot(r2, r1) * r1; r2.Normalize();
            r3 = Vector3.Cross(r1, r2);
            Matrix result = Matrix.Identity;
            result.M11 = r1.X; result.M12 = r1.Y; result.M13 = r1.Z;
            result.M21 = r2.X; result.M22 = r2.Y; result.M23 = r2.Z;
            result.M31 = r3.X; result.M32 = r3.Y; result.M33 = r3.Z;
            return result;
        }

        // XNA's and Jitter2's quaternions hold the same rotation for the same X, Y, Z, W.
        public static JQuaternion ToJQuaternion(Matrix m)
        {
            Quaternion q = Quaternion.CreateFromRotationMatrix(RotationOnly(m));
            q.Normalize();
            return new JQuaternion(q.X, q.Y, q.Z, q.W);
        }

        public static Matrix ToMatrix(JQuaternion q)
        {
            return Matrix.CreateFromQuaternion(new Quaternion(q.X, q.Y, q.Z, q.W));
        }
    }
}
