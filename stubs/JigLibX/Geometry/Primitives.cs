// Stand-in for JigLibX (JigLibX.Geometry primitives), handing its physics to Jitter2: each
// primitive becomes one or more Jitter2 shapes, placed in its collision skin's local frame.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MathHelper = Microsoft.Xna.Framework.MathHelper;
using Jitter2.Collision.Shapes;
using Jitter2.LinearMath;
using JigLibX.Math;
using JigLibX.Utils;

namespace JigLibX.Geometry
{
    /// <summary>Base of the collision primitives a CollisionSkin is built from.</summary>
    public abstract class Primitive
    {
        // Placement in the skin's frame (rotation only in the orientation).
        internal Vector3 position;
        internal Matrix orientation = Matrix.Identity;

        /// <summary>Whether the primitive has a volume (and so a mass).</summary>
        internal virtual bool IsSolid { get { return true; } }

        /// <summary>Adds the Jitter2 shapes of this primitive, in the skin's frame.</summary>
        internal abstract void CreateShapes(List<RigidBodyShape> shapes);

        /// <summary>Moves the primitive within its skin: first its own placement, then t.</summary>
        internal virtual void ApplyTransform(Transform t)
        {
            Matrix rotation = JitterConvert.RotationOnly(t.Orientation);
            position = Vector3.Transform(position, rotation) + t.Position;
            orientation = orientation * rotation;
        }

        internal static RigidBodyShape Placed(RigidBodyShape shape, Vector3 centre, Matrix rotation)
        {
            JVector translation = JitterConvert.ToJ(centre);
            JMatrix transform = JitterConvert.ToJMatrix(rotation);
            return new TransformedShape(shape, translation, transform);
        }
    }

    /// <summary>A box from a corner at pos along orient's axes by sideLengths.</summary>
    public class Box : Primitive
    {
        readonly Vector3 sideLengths;

        public Box(Vector3 pos, Matrix orient, Vector3 sideLengths)
        {
            position = pos;
            orientation = JitterConvert.RotationOnly(orient);
            this.sideLengths = sideLengths;
        }

        internal override void CreateShapes(List<RigidBodyShape> shapes)
        {
            Vector3 centre = position + Vector3.TransformNormal(0.5f * sideLengths, orientation);
            shapes.Add(Placed(new BoxShape(sideLengths.X, sideLengths.Y, sideLengths.Z), centre, orientation));
        }
    }

    /// <summary>A sphere centred at pos.</summary>
    public class Sphere : Primitive
    {
        readonly float radius;

        public Sphere(Vector3 pos, float radius)
        {
            position = pos;
            this.radius = radius;
        }

        internal override void CreateShapes(List<RigidBodyShape> shapes)
        {
            shapes.Add(Placed(new SphereShape(radius), position, orientation));
        }
    }

    /// <summary>
    /// A capsule whose axis runs from pos along orient's local +Z for length, capped by
    /// hemispheres of radius at both ends.
    /// </summary>
    public class Capsule : Primitive
    {
        readonly float radius;
        readonly float length;

        public Capsule(Vector3 pos, Matrix orient, float radius, float length)
        {
            position = pos;
            orientation = JitterConvert.RotationOnly(orient);
            this.radius = radius;
            this.length = length;
        }

        internal override void CreateShapes(List<RigidBodyShape> shapes)
        {
            // Jitter2's capsule lies along its Y axis, centred; turn Y onto local +Z.
            Vector3 centre = position + Vector3.TransformNormal(new Vector3(0, 0, 0.5f * length), orientation);
            Matrix rotation = Matrix.CreateRotationX(MathHelper.PiOver2) * orientation;
            shapes.Add(Placed(new CapsuleShape(radius, length), centre, rotation));
        }
    }

    /// <summary>The plane normal . p + d = 0, solid behind its normal (a large static box).</summary>
    public class Plane : Primitive
    {
        const float Size = 200000f;
        const float Thickness = 100f;
        readonly Vector3 normal;
        readonly float d;

        public Plane(Vector3 n, float d)
        {
            normal = Vector3.Normalize(n);
            this.d = d;
        }

        internal override bool IsSolid { get { return false; } }

        internal override void CreateShapes(List<RigidBodyShape> shapes)
        {
            Vector3 up = Vector3.Up;
            Vector3 axis = Vector3.Cross(up, normal);
            Matrix toNormal = Matrix.Identity;
            float sin = axis.Length();
            float cos = Vector3.Dot(up, normal);
            if (sin > 1e-6f)
                toNormal = Matrix.CreateFromAxisAngle(axis / sin, (float)System.Math.Atan2(sin, cos));
            else if (cos < 0)
                toNormal = Matrix.CreateRotationX(MathHelper.Pi);
            Vector3 centre = -d * normal - 0.5f * Thickness * normal;
            Vector3 worldCentre = Vector3.Transform(centre, orientation) + position;
            shapes.Add(Placed(new BoxShape(Size, Thickness, Size), worldCentre, toNormal * orientation));
        }
    }

    /// <summary>Indices of one triangle's vertices, in XNA's front-face (clockwise) winding.</summary>
    public struct TriangleVertexIndices
    {
        public int I0;
        public int I1;
        public int I2;

        public TriangleVertexIndices(int i0, int i1, int i2)
        {
            I0 = i0;
            I1 = i1;
            I2 = i2;
        }
    }

    /// <summary>A static triangle mesh (Jitter2 triangle shapes).</summary>
    public class TriangleMesh : Primitive
    {
        JVector[] vertices = new JVector[0];
        int[] indices = new int[0];
        Jitter2.Collision.Shapes.TriangleMesh mesh;

        public TriangleMesh()
        {
        }

        /// <summary>
        /// Builds the mesh from vertices and triangles. The cell arguments of JigLibX's octree
        /// are accepted and left to Jitter2's own tree.
        /// </summary>
        public void CreateMesh(List<Vector3> vertexList, List<TriangleVertexIndices> triangleVertexIndices,
            int maxTrianglesPerCell, float minCellSize)
        {
            vertices = new JVector[vertexList.Count];
            for (int i = 0; i < vertexList.Count; i++)
                vertices[i] = JitterConvert.ToJ(vertexList[i]);
            // Jitter2's front faces wind counter-clockwise, XNA's clockwise.
            indices = new int[3 * triangleVertexIndices.Count];
            for (int i = 0; i < triangleVertexIndices.Count; i++)
            {
                indices[3 * i] = triangleVertexIndices[i].I0;
                indices[3 * i + 1] = triangleVertexIndices[i].I2;
                indices[3 * i + 2] = triangleVertexIndices[i].I1;
            }
            mesh = null;
        }

        internal override bool IsSolid { get { return false; } }

        internal override void ApplyTransform(Transform t)
        {
            base.ApplyTransform(t);
            mesh = null;
        }

        internal void SetTriangles(JVector[] vertices, int[] indices)
        {
            this.vertices = vertices;
            this.indices = indices;
            mesh = null;
        }

        internal override void CreateShapes(List<RigidBodyShape> shapes)
        {
            if (indices.Length == 0)
                return;
            if (mesh == null)
            {
                JVector[] placed = new JVector[vertices.Length];
                for (int i = 0; i < vertices.Length; i++)
                    placed[i] = JitterConvert.ToJ(Vector3.Transform(JitterConvert.ToX(vertices[i]), orientation) + position);
                mesh = new Jitter2.Collision.Shapes.TriangleMesh(placed, indices, true);
            }
            foreach (TriangleShape shape in TriangleShape.CreateAllShapes(mesh))
                shapes.Add(shape);
        }
    }

    /// <summary>
    /// A height field: heights[i, j] at x0 + (i - (nx-1)/2) dx, z0 + (j - (nz-1)/2) dz, that is
    /// centred on (x0, z0); solid below. Built as triangles.
    /// </summary>
    public class Heightmap : TriangleMesh
    {
        public Heightmap(Array2D heights, float x0, float z0, float dx, float dz)
        {
            int nx = heights.Nx;
            int nz = heights.Nz;
            JVector[] verts = new JVector[nx * nz];
            for (int i = 0; i < nx; i++)
                for (int j = 0; j < nz; j++)
                    verts[i * nz + j] = new JVector(x0 + (i - 0.5f * (nx - 1)) * dx, heights.values[i, j],
                                                    z0 + (j - 0.5f * (nz - 1)) * dz);
            List<int> tris = new List<int>();
            for (int i = 0; i + 1 < nx; i++)
                for (int j = 0; j + 1 < nz; j++)
                {
                    int a = i * nz + j, b = (i + 1) * nz + j, c = (i + 1) * nz + j + 1, e = i * nz + j + 1;
                    // Counter-clockwise seen from above (normals up).
                    tris.Add(a); tris.Add(e); tris.Add(c);
                    tris.Add(a); tris.Add(c); tris.Add(b);
                }
            SetTriangles(verts, tris.ToArray());
        }
    }

    /// <summary>A segment from Origin to Origin + Delta.</summary>
    public class Segment
    {
        public Vector3 Origin;
        public Vector3 Delta;

        public Segment(Vector3 origin, Vector3 delta)
        {
            Origin = origin;
            Delta = delta;
        }
    }
}
