// Stand-in for the XNA Framework 3.1, written for this game: BoundingBox, BoundingSphere,
// BoundingFrustum, Plane, ContainmentType.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }

        public void Normalize()
        {
            float inv = 1f / Normal.Length();
            Normal *= inv;
            D *= inv;
        }

        public static bool operator ==(Plane a, Plane b) { return a.Normal == b.Normal && a.D == b.D; }
        public static bool operator !=(Plane a, Plane b) { return !(a == b); }
        public bool Equals(Plane other) { return this == other; }
        public override bool Equals(object obj) { return obj is Plane && this == (Plane)obj; }
        public override int GetHashCode() { return Normal.GetHashCode() + D.GetHashCode(); }
    }

    [Serializable]
    public struct BoundingBox : IEquatable<BoundingBox>
    {
        /// <summary>
        /// XNA's BoundingBox also has GetCorners, Contains, Intersects, CreateMerged and
        /// CreateFromSphere, none of which this stub provides.
        /// </summary>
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

        public static bool operator ==(BoundingSphere a, BoundingSphere b) { return a.Center == b.Center && a.Radius == b.Radius; }
        public static bool operator !=(BoundingSphere a, BoundingSphere b) { return !(a == b); }
        public bool Equals(BoundingSphere other) { return this == other; }
        public override bool Equals(object obj) { return obj is BoundingSphere && this == (BoundingSphere)obj; }
        public override int GetHashCode() { return Center.GetHashCode() + Radius.GetHashCode(); }
    }

    [Serializable]
    public class BoundingFrustum : IEquatable<BoundingFrustum>
    {
        /// <summary>
        /// XNA's BoundingFrustum exposes its planes as Near, Far, Left, Right, Top and Bottom and
        /// offers Contains and Intersects; this stub only fills the private planes array and
        /// exposes none of these.
        /// </summary>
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

        public Vector3[] GetCorners() { return (Vector3[])corners.Clone(); }

        /// <summary>
        /// No == or != operator is declared here, so == between two frustums compares references,
        /// while XNA defines them to compare matrices as Equals does.
        /// </summary>
        public bool Equals(BoundingFrustum other) { return other != null && matrix == other.matrix; }
        public override bool Equals(object obj) { return Equals(obj as BoundingFrustum); }
        public override int GetHashCode() { return matrix.GetHashCode(); }
    }
}
