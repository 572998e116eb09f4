// Stand-in for the XNA Framework 3.1, written for this game: BoundingBox, BoundingSphere,
// BoundingFrustum, Plane, ContainmentType.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects,
    }

    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d) { Normal = normal; D = d; }
        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }
        public Plane(Vector4 value) { Normal = new Vector3(value.X, value.Y, value.Z); D = value.W; }
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            Normal = Vector3.Normalize(Vector3.Cross(point2 - point1, point3 - point1));
            D = -Vector3.Dot(Normal, point1);
        }

        public void Normalize()
        {
            float inv = 1f / Normal.Length();
            Normal *= inv;
            D *= inv;
        }
        public static Plane Normalize(Plane value) { value.Normalize(); return value; }
        public float DotCoordinate(Vector3 value) { return Vector3.Dot(Normal, value) + D; }
        public float Dot(Vector4 value) { return Normal.X * value.X + Normal.Y * value.Y + Normal.Z * value.Z + D * value.W; }

        public static bool operator ==(Plane a, Plane b) { return a.Normal == b.Normal && a.D == b.D; }
        public static bool operator !=(Plane a, Plane b) { return !(a == b); }
        public bool Equals(Plane other) { return this == other; }
        public override bool Equals(object obj) { return obj is Plane && this == (Plane)obj; }
        public override int GetHashCode() { return Normal.GetHashCode() + D.GetHashCode(); }
    }

    [Serializable]
    public struct BoundingBox : IEquatable<BoundingBox>
    {
        public const int CornerCount = 8;
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }

        public static BoundingBox CreateFromPoints(IEnumerable<Vector3> points)
        {
            if (points == null) throw new ArgumentNullException("points");
            bool any = false;
            Vector3 min = new Vector3(float.MaxValue), max = new Vector3(float.MinValue);
            foreach (Vector3 p in points)
            {
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
                any = true;
            }
            if (!any) throw new ArgumentException("No points.");
            return new BoundingBox(min, max);
        }
        public static BoundingBox CreateMerged(BoundingBox original, BoundingBox additional)
        {
            return new BoundingBox(Vector3.Min(original.Min, additional.Min), Vector3.Max(original.Max, additional.Max));
        }

        public Vector3[] GetCorners()
        {
            return new Vector3[]
            {
                new Vector3(Min.X, Max.Y, Max.Z), new Vector3(Max.X, Max.Y, Max.Z),
                new Vector3(Max.X, Min.Y, Max.Z), new Vector3(Min.X, Min.Y, Max.Z),
                new Vector3(Min.X, Max.Y, Min.Z), new Vector3(Max.X, Max.Y, Min.Z),
                new Vector3(Max.X, Min.Y, Min.Z), new Vector3(Min.X, Min.Y, Min.Z),
            };
        }

        public ContainmentType Contains(Vector3 point)
        {
            return (point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y && point.Z >= Min.Z && point.Z <= Max.Z)
                ? ContainmentType.Contains : ContainmentType.Disjoint;
        }
        public ContainmentType Contains(BoundingBox box)
        {
            if (!Intersects(box)) return ContainmentType.Disjoint;
            if (box.Min.X >= Min.X && box.Max.X <= Max.X && box.Min.Y >= Min.Y && box.Max.Y <= Max.Y && box.Min.Z >= Min.Z && box.Max.Z <= Max.Z)
                return ContainmentType.Contains;
            return ContainmentType.Intersects;
        }
        public bool Intersects(BoundingBox box)
        {
            return Max.X >= box.Min.X && Min.X <= box.Max.X && Max.Y >= box.Min.Y && Min.Y <= box.Max.Y && Max.Z >= box.Min.Z && Min.Z <= box.Max.Z;
        }
        public bool Intersects(BoundingSphere sphere)
        {
            Vector3 c = Vector3.Clamp(sphere.Center, Min, Max);
            return Vector3.DistanceSquared(c, sphere.Center) <= sphere.Radius * sphere.Radius;
        }

        public static bool operator ==(BoundingBox a, BoundingBox b) { return a.Min == b.Min && a.Max == b.Max; }
        public static bool operator !=(BoundingBox a, BoundingBox b) { return !(a == b); }
        public bool Equals(BoundingBox other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingBox && this == (BoundingBox)obj; }
        public override int GetHashCode() { return Min.GetHashCode() + Max.GetHashCode(); }
    }

    [Serializable]
    public struct BoundingSphere : IEquatable<BoundingSphere>
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        public static BoundingSphere CreateFromPoints(IEnumerable<Vector3> points)
        {
            BoundingBox box = BoundingBox.CreateFromPoints(points);
            Vector3 center = (box.Min + box.Max) * 0.5f;
            float r2 = 0f;
            foreach (Vector3 p in points) r2 = Math.Max(r2, Vector3.DistanceSquared(center, p));
            return new BoundingSphere(center, (float)Math.Sqrt(r2));
        }
        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            Vector3 d = additional.Center - original.Center;
            float dist = d.Length();
            if (dist + additional.Radius <= original.Radius) return original;
            if (dist + original.Radius <= additional.Radius) return additional;
            float radius = (dist + original.Radius + additional.Radius) * 0.5f;
            Vector3 center = original.Center + d * ((radius - original.Radius) / dist);
            return new BoundingSphere(center, radius);
        }

        public BoundingSphere Transform(Matrix matrix)
        {
            float sx = matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13;
            float sy = matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23;
            float sz = matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33;
            float s = (float)Math.Sqrt(Math.Max(sx, Math.Max(sy, sz)));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * s);
        }
        public ContainmentType Contains(Vector3 point)
        {
            return Vector3.DistanceSquared(point, Center) <= Radius * Radius ? ContainmentType.Contains : ContainmentType.Disjoint;
        }
        public bool Intersects(BoundingSphere sphere)
        {
            float r = Radius + sphere.Radius;
            return Vector3.DistanceSquared(Center, sphere.Center) <= r * r;
        }
        public bool Intersects(BoundingBox box) { return box.Intersects(this); }

        public static bool operator ==(BoundingSphere a, BoundingSphere b) { return a.Center == b.Center && a.Radius == b.Radius; }
        public static bool operator !=(BoundingSphere a, BoundingSphere b) { return !(a == b); }
        public bool Equals(BoundingSphere other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingSphere && this == (BoundingSphere)obj; }
        public override int GetHashCode() { return Center.GetHashCode() + Radius.GetHashCode(); }
    }

    [Serializable]
    public class BoundingFrustum : IEquatable<BoundingFrustum>
    {
        public const int CornerCount = 8;
        private Matrix matrix;
        private readonly Plane[] planes = new Plane[6];
        private readonly Vector3[] corners = new Vector3[CornerCount];

        public BoundingFrustum(Matrix value) { Matrix = value; }

        public Matrix Matrix
        {
            get { return matrix; }
            set
            {
                matrix = value;
                Matrix m = value;
                planes[0] = new Plane(-m.M13, -m.M23, -m.M33, -m.M43);                                   // near
                planes[1] = new Plane(m.M13 - m.M14, m.M23 - m.M24, m.M33 - m.M34, m.M43 - m.M44);     // far
                planes[2] = new Plane(-m.M14 - m.M11, -m.M24 - m.M21, -m.M34 - m.M31, -m.M44 - m.M41); // left
                planes[3] = new Plane(m.M11 - m.M14, m.M21 - m.M24, m.M31 - m.M34, m.M41 - m.M44);     // right
                planes[4] = new Plane(m.M12 - m.M14, m.M22 - m.M24, m.M32 - m.M34, m.M42 - m.M44);     // top
                planes[5] = new Plane(-m.M14 - m.M12, -m.M24 - m.M22, -m.M34 - m.M32, -m.M44 - m.M42); // bottom
                for (int i = 0; i < 6; i++) planes[i].Normalize();

                Matrix inv = Matrix.Invert(value);
                Vector3[] ndc =
                {
                    new Vector3(-1f, 1f, 0f), new Vector3(1f, 1f, 0f), new Vector3(1f, -1f, 0f), new Vector3(-1f, -1f, 0f),
                    new Vector3(-1f, 1f, 1f), new Vector3(1f, 1f, 1f), new Vector3(1f, -1f, 1f), new Vector3(-1f, -1f, 1f),
                };
                for (int i = 0; i < CornerCount; i++)
                {
                    Vector4 p = Vector4.Transform(new Vector4(ndc[i], 1f), inv);
                    corners[i] = new Vector3(p.X / p.W, p.Y / p.W, p.Z / p.W);
                }
            }
        }

        public Plane Left { get { return planes[2]; } }
        public Plane Right { get { return planes[3]; } }
        public Plane Top { get { return planes[4]; } }
        public Plane Bottom { get { return planes[5]; } }

        public Vector3[] GetCorners() { return (Vector3[])corners.Clone(); }
        public void GetCorners(Vector3[] corners) { this.corners.CopyTo(corners, 0); }

        public ContainmentType Contains(Vector3 point)
        {
            foreach (Plane p in planes)
                if (p.DotCoordinate(point) > 0f) return ContainmentType.Disjoint;
            return ContainmentType.Contains;
        }
        public ContainmentType Contains(BoundingSphere sphere)
        {
            bool inside = true;
            foreach (Plane p in planes)
            {
                float d = p.DotCoordinate(sphere.Center);
                if (d > sphere.Radius) return ContainmentType.Disjoint;
                if (d > -sphere.Radius) inside = false;
            }
            return inside ? ContainmentType.Contains : ContainmentType.Intersects;
        }
        public ContainmentType Contains(BoundingBox box)
        {
            bool inside = true;
            foreach (Plane p in planes)
            {
                Vector3 far = new Vector3(p.Normal.X >= 0f ? box.Min.X : box.Max.X, p.Normal.Y >= 0f ? box.Min.Y : box.Max.Y, p.Normal.Z >= 0f ? box.Min.Z : box.Max.Z);
                Vector3 near = new Vector3(p.Normal.X >= 0f ? box.Max.X : box.Min.X, p.Normal.Y >= 0f ? box.Max.Y : box.Min.Y, p.Normal.Z >= 0f ? box.Max.Z : box.Min.Z);
                if (p.DotCoordinate(far) > 0f) return ContainmentType.Disjoint;
                if (p.DotCoordinate(near) > 0f) inside = false;
            }
            return inside ? ContainmentType.Contains : ContainmentType.Intersects;
        }
        public bool Intersects(BoundingSphere sphere) { return Contains(sphere) != ContainmentType.Disjoint; }
        public bool Intersects(BoundingBox box) { return Contains(box) != ContainmentType.Disjoint; }

        public bool Equals(BoundingFrustum other) { return other != null && matrix == other.matrix; }
        public override bool Equals(object obj) { return Equals(obj as BoundingFrustum); }
        public override int GetHashCode() { return matrix.GetHashCode(); }
    }
}
