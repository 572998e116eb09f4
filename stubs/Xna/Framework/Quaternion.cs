// Stand-in for the XNA Framework 3.1, written for this game: Quaternion.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector3 vectorPart, float scalarPart) { X = vectorPart.X; Y = vectorPart.Y; Z = vectorPart.Z; W = scalarPart; }

        public static Quaternion Identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public float Length() { return (float)Math.Sqrt(LengthSquared()); }
        public float LengthSquared() { return X * X + Y * Y + Z * Z + W * W; }
        public void Normalize()
        {
            float inv = 1f / Length();
            X *= inv; Y *= inv; Z *= inv; W *= inv;
        }
        public static Quaternion Normalize(Quaternion quaternion) { quaternion.Normalize(); return quaternion; }
        public void Conjugate() { X = -X; Y = -Y; Z = -Z; }
        public static Quaternion Conjugate(Quaternion value) { value.Conjugate(); return value; }
        public static Quaternion Inverse(Quaternion quaternion)
        {
            float inv = 1f / quaternion.LengthSquared();
            return new Quaternion(-quaternion.X * inv, -quaternion.Y * inv, -quaternion.Z * inv, quaternion.W * inv);
        }
        public static float Dot(Quaternion a, Quaternion b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W; }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float half = angle * 0.5f;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)Math.Cos(half));
        }
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sr = (float)Math.Sin(roll * 0.5f), cr = (float)Math.Cos(roll * 0.5f);
            float sp = (float)Math.Sin(pitch * 0.5f), cp = (float)Math.Cos(pitch * 0.5f);
            float sy = (float)Math.Sin(yaw * 0.5f), cy = (float)Math.Cos(yaw * 0.5f);
            return new Quaternion(cy * sp * cr + sy * cp * sr,
                                  sy * cp * cr - cy * sp * sr,
                                  cy * cp * sr - sy * sp * cr,
                                  cy * cp * cr + sy * sp * sr);
        }
        public static Quaternion CreateFromRotationMatrix(Matrix matrix)
        {
            Quaternion q;
            float trace = matrix.M11 + matrix.M22 + matrix.M33;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f);
                q.W = s * 0.5f;
                s = 0.5f / s;
                q.X = (matrix.M23 - matrix.M32) * s;
                q.Y = (matrix.M31 - matrix.M13) * s;
                q.Z = (matrix.M12 - matrix.M21) * s;
            }
            else if (matrix.M11 >= matrix.M22 && matrix.M11 >= matrix.M33)
            {
                float s = (float)Math.Sqrt(1f + matrix.M11 - matrix.M22 - matrix.M33);
                float half = 0.5f / s;
                q.X = 0.5f * s;
                q.Y = (matrix.M12 + matrix.M21) * half;
                q.Z = (matrix.M13 + matrix.M31) * half;
                q.W = (matrix.M23 - matrix.M32) * half;
            }
            else if (matrix.M22 > matrix.M33)
            {
                float s = (float)Math.Sqrt(1f + matrix.M22 - matrix.M11 - matrix.M33);
                float half = 0.5f / s;
                q.X = (matrix.M21 + matrix.M12) * half;
                q.Y = 0.5f * s;
                q.Z = (matrix.M32 + matrix.M23) * half;
                q.W = (matrix.M31 - matrix.M13) * half;
            }
            else
            {
                float s = (float)Math.Sqrt(1f + matrix.M33 - matrix.M11 - matrix.M22);
                float half = 0.5f / s;
                q.X = (matrix.M31 + matrix.M13) * half;
                q.Y = (matrix.M32 + matrix.M23) * half;
                q.Z = 0.5f * s;
                q.W = (matrix.M12 - matrix.M21) * half;
            }
            return q;
        }
        public static void CreateFromRotationMatrix(ref Matrix matrix, out Quaternion result) { result = CreateFromRotationMatrix(matrix); }

        public static Quaternion Slerp(Quaternion quaternion1, Quaternion quaternion2, float amount)
        {
            float cos = Dot(quaternion1, quaternion2);
            bool flip = false;
            if (cos < 0f) { flip = true; cos = -cos; }
            float s1, s2;
            if (cos > 0.999999f)
            {
                s1 = 1f - amount;
                s2 = flip ? -amount : amount;
            }
            else
            {
                float omega = (float)Math.Acos(cos);
                float invSin = (float)(1.0 / Math.Sin(omega));
                s1 = (float)Math.Sin((1f - amount) * omega) * invSin;
                s2 = flip ? (float)-Math.Sin(amount * omega) * invSin : (float)Math.Sin(amount * omega) * invSin;
            }
            return new Quaternion(s1 * quaternion1.X + s2 * quaternion2.X, s1 * quaternion1.Y + s2 * quaternion2.Y,
                                  s1 * quaternion1.Z + s2 * quaternion2.Z, s1 * quaternion1.W + s2 * quaternion2.W);
        }
        public static Quaternion Lerp(Quaternion quaternion1, Quaternion quaternion2, float amount)
        {
            float a = 1f - amount;
            float b = Dot(quaternion1, quaternion2) >= 0f ? amount : -amount;
            Quaternion q = new Quaternion(a * quaternion1.X + b * quaternion2.X, a * quaternion1.Y + b * quaternion2.Y,
                                          a * quaternion1.Z + b * quaternion2.Z, a * quaternion1.W + b * quaternion2.W);
            q.Normalize();
            return q;
        }
        public static Quaternion Multiply(Quaternion q1, Quaternion q2)
        {
            return new Quaternion(q1.X * q2.W + q2.X * q1.W + (q1.Y * q2.Z - q1.Z * q2.Y),
                                  q1.Y * q2.W + q2.Y * q1.W + (q1.Z * q2.X - q1.X * q2.Z),
                                  q1.Z * q2.W + q2.Z * q1.W + (q1.X * q2.Y - q1.Y * q2.X),
                                  q1.W * q2.W - (q1.X * q2.X + q1.Y * q2.Y + q1.Z * q2.Z));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return Multiply(a, b); }
        public static Quaternion operator *(Quaternion a, float s) { return new Quaternion(a.X * s, a.Y * s, a.Z * s, a.W * s); }
        public static Quaternion operator +(Quaternion a, Quaternion b) { return new Quaternion(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Quaternion operator -(Quaternion a, Quaternion b) { return new Quaternion(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Quaternion operator -(Quaternion a) { return new Quaternion(-a.X, -a.Y, -a.Z, -a.W); }
        public static bool operator ==(Quaternion a, Quaternion b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other) { return this == other; }
        public override bool Equals(object obj) { return obj is Quaternion && this == (Quaternion)obj; }
        public override int GetHashCode() { return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode() + W.GetHashCode(); }
        public override string ToString()
        {
            CultureInfo c = CultureInfo.CurrentCulture;
            return string.Format(c, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
        }
    }
}
