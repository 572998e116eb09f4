// Stand-in for JigLibX (JigLibX.Collision.CollisionSystem), handing its physics to Jitter2: static
// skins become static Jitter2 bodies, and segments are cast through Jitter2's dynamic tree.
using System;
using Microsoft.Xna.Framework;
using Jitter2;
using Jitter2.Collision;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;

namespace JigLibX.Collision
{
    /// <summary>The collision side of a PhysicsSystem: its skins and segment casts.</summary>
    public class CollisionSystem
    {
        readonly World world;

        internal CollisionSystem(World world)
        {
            this.world = world;
        }

        /// <summary>
        /// Adds a skin. A skin without an owner body becomes a static body at once; a skin with
        /// an owner takes part whenever its body is enabled and active.
        /// </summary>
        public void AddCollisionSkin(CollisionSkin collisionSkin)
        {
            if (collisionSkin.Owner != null || collisionSkin.holder != null)
                return;
            RigidBody rigidBody = world.CreateRigidBody();
            rigidBody.MotionType = MotionType.Static;
            rigidBody.Tag = collisionSkin;
            collisionSkin.AttachTo(rigidBody);
        }

        /// <summary>
        /// Casts the segment and returns the nearest hit on a skin the predicate accepts (all skins
        /// when it is null): the fraction along the segment, the skin, the point and the normal.
        /// </summary>
        public bool SegmentIntersect(out float fracOut, out CollisionSkin skinOut, out Vector3 posOut,
            out Vector3 normalOut, Segment seg, CollisionSkinPredicate1 collisionPredicate)
        {
            JVector normal;
            bool hit = RayCast(JitterConvert.ToJ(seg.Origin), JitterConvert.ToJ(seg.Delta),
                collisionPredicate == null ? null : new Func<CollisionSkin, bool>(collisionPredicate.ConsiderSkin),
                out fracOut, out skinOut, out normal);
            if (hit)
            {
                posOut = seg.Origin + fracOut * seg.Delta;
                normalOut = JitterConvert.ToX(normal);
            }
            else
            {
                fracOut = float.MaxValue;
                posOut = Vector3.Zero;
                normalOut = Vector3.Zero;
            }
            return hit;
        }

        /// <summary>The skin a Jitter2 shape belongs to.</summary>
        internal static CollisionSkin SkinOf(RigidBodyShape shape)
        {
            RigidBody rigidBody = shape.RigidBody;
            if (rigidBody == null)
                return null;
            CollisionSkin skin = rigidBody.Tag as CollisionSkin;
            if (skin != null)
                return skin;
            Body body = rigidBody.Tag as Body;
            return body == null ? null : body.CollisionSkin;
        }

        /// <summary>
        /// Nearest hit of origin + t * delta, t in [0, 1), over the shapes of accepted skins.
        /// Triangles are tested here, from both sides and with their edges included (Jitter2's
        /// own triangle test culls back faces and misses hits on an edge); other shapes by Jitter2.
        /// </summary>
        internal bool RayCast(JVector origin, JVector delta, Func<CollisionSkin, bool> accept,
            out float frac, out CollisionSkin skin, out JVector normal)
        {
            float triFrac = 1.0f;
            CollisionSkin triSkin = null;
            JVector triNormal = JVector.Zero;

            DynamicTree.RayCastFilterPre pre = delegate(IDynamicTreeProxy proxy)
            {
                RigidBodyShape shape = proxy as RigidBodyShape;
                if (shape == null)
                    return false;
                CollisionSkin candidate = SkinOf(shape);
                if (candidate == null || (accept != null && !accept(candidate)))
                    return false;
                TriangleShape triangle = shape as TriangleShape;
                if (triangle == null)
                    return true;
                float t;
                JVector n;
                if (RayTriangle(triangle, origin, delta, out t, out n) && t < triFrac)
                {
                    triFrac = t;
                    triSkin = candidate;
                    triNormal = n;
                }
                return false;
            };

            IDynamicTreeProxy hitProxy;
            JVector hitNormal;
            float lambda;
            // A shape the segment starts inside is no hit: it has no surface there (zero normal).
            bool hit = world.DynamicTree.RayCast(origin, delta, 1.0f, pre, r => r.Normal.LengthSquared() > 0, out hitProxy, out hitNormal, out lambda);
            if (hit && lambda < triFrac)
            {
                frac = lambda;
                skin = SkinOf((RigidBodyShape)hitProxy);
                normal = hitNormal;
                return true;
            }
            if (triSkin != null)
            {
                frac = triFrac;
                skin = triSkin;
                normal = triNormal;
                return true;
            }
            frac = float.MaxValue;
            skin = null;
            normal = JVector.Zero;
            return false;
        }

        static bool RayTriangle(TriangleShape triangle, JVector origin, JVector delta, out float t, out JVector normal)
        {
            const float edgeTolerance = 1e-5f;
            t = 0;
            normal = JVector.Zero;
            triangle.GetWorldVertices(out JVector a, out JVector b, out JVector c);
            JVector e1 = b - a;
            JVector e2 = c - a;
            JVector p = JVector.Cross(delta, e2);
            float det = JVector.Dot(e1, p);
            if (System.Math.Abs(det) < 1e-20f)
                return false;
            float inv = 1.0f / det;
            JVector s = origin - a;
            float u = JVector.Dot(s, p) * inv;
            if (u < -edgeTolerance || u > 1 + edgeTolerance)
                return false;
            JVector q = JVector.Cross(s, e1);
            float v = JVector.Dot(delta, q) * inv;
            if (v < -edgeTolerance || u + v > 1 + edgeTolerance)
                return false;
            t = JVector.Dot(e2, q) * inv;
            if (t < 0 || t >= 1)
                return false;
            normal = JVector.Normalize(JVector.Cross(e1, e2));
            if (JVector.Dot(normal, delta) > 0)
                normal = -normal;
            return true;
        }
    }
}
