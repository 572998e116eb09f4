// Stand-in for JigLibX (JigLibX.Collision.CollisionSkin and its materials), handing its physics to
// Jitter2: a skin's primitives become Jitter2 shapes on its owner's rigid body, or on a static
// rigid body of its own when it has no owner.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MathHelper = Microsoft.Xna.Framework.MathHelper;
using Jitter2.Collision.Shapes;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;

namespace JigLibX.Collision
{
    /// <summary>Bounciness and roughness of a primitive.</summary>
    public struct MaterialProperties
    {
        public float Elasticity;
        public float StaticRoughness;
        public float DynamicRoughness;

        public MaterialProperties(float elasticity, float staticRoughness, float dynamicRoughness)
        {
            Elasticity = elasticity;
            StaticRoughness = staticRoughness;
            DynamicRoughness = dynamicRoughness;
        }
    }

    /// <summary>How GetMassProperties spreads a mass over the primitives (solid bodies only here).</summary>
    public class PrimitiveProperties
    {
        public enum MassDistributionEnum { Solid }
        public enum MassTypeEnum { Mass }

        public MassDistributionEnum MassDistribution;
        public MassTypeEnum MassType;
        public float MassOrDensity;

        public PrimitiveProperties(MassDistributionEnum massDistribution, MassTypeEnum massType, float massOrDensity)
        {
            MassDistribution = massDistribution;
            MassType = massType;
            MassOrDensity = massOrDensity;
        }
    }

    /// <summary>Decides which skins a segment cast considers.</summary>
    public abstract class CollisionSkinPredicate1
    {
        public abstract bool ConsiderSkin(CollisionSkin skin0);
    }

    /// <summary>The collision geometry of a body (or a static skin with no body).</summary>
    public class CollisionSkin
    {
        /// <summary>The game's own mark on a skin ("terreno" for the ground).</summary>
        public string name;

        readonly Body owner;
        readonly List<Primitive> primitives = new List<Primitive>();
        readonly List<MaterialProperties> materials = new List<MaterialProperties>();
        List<RigidBodyShape> shapes;

        // The rigid body that holds the shapes: the owner's while it is in the world, or the
        // skin's own static one once added to a collision system without an owner.
        internal RigidBody holder;

        public CollisionSkin(Body owner)
        {
            this.owner = owner;
        }

        public Body Owner { get { return owner; } }

        public void AddPrimitive(Primitive prim, MaterialProperties matProps)
        {
            primitives.Add(prim);
            materials.Add(matProps);
            ShapesChanged();
        }

        /// <summary>Moves every primitive within the skin by the transform.</summary>
        public void ApplyLocalTransform(Transform transform)
        {
            foreach (Primitive prim in primitives)
                prim.ApplyTransform(transform);
            ShapesChanged();
        }

        /// <summary>
        /// The mass, centre of mass (skin frame) and inertia (about the origin and about the
        /// centre of mass) of the solid primitives, with the given total mass spread evenly
        /// over their volume.
        /// </summary>
        public void GetMassProperties(PrimitiveProperties primitiveProperties, out float mass, out Vector3 centerOfMass,
            out Matrix inertiaTensor, out Matrix inertiaTensorCoM)
        {
            float volume = 0;
            JVector moment = JVector.Zero;
            JSymmetricMatrix inertia = new JSymmetricMatrix(0, 0, 0, 0, 0, 0);
            List<RigidBodyShape> solids = new List<RigidBodyShape>();
            foreach (Primitive prim in primitives)
                if (prim.IsSolid)
                    prim.CreateShapes(solids);
            foreach (RigidBodyShape shape in solids)
            {
                shape.CalculateMassInertia(out JSymmetricMatrix shapeInertia, out JVector shapeCom, out float shapeMass);
                volume += shapeMass;
                moment += shapeMass * shapeCom;
                inertia = JSymmetricMatrix.Add(in inertia, in shapeInertia);
            }
            mass = primitiveProperties.MassOrDensity;
            if (volume <= 0)
            {
                centerOfMass = Vector3.Zero;
                inertiaTensor = inertiaTensorCoM = Matrix.CreateScale(mass);
                inertiaTensor.M44 = inertiaTensorCoM.M44 = 1;
                return;
            }
            JVector com = (1.0f / volume) * moment;
            float k = mass / volume;
            inertiaTensor = ToMatrix(inertia, k);
            // Parallel axis theorem: move the inertia from the origin to the centre of mass.
            JSymmetricMatrix shift = new JSymmetricMatrix(
                volume * (com.Y * com.Y + com.Z * com.Z), -volume * com.X * com.Y, -volume * com.X * com.Z,
                volume * (com.X * com.X + com.Z * com.Z), -volume * com.Y * com.Z,
                volume * (com.X * com.X + com.Y * com.Y));
            JSymmetricMatrix atCom = JSymmetricMatrix.Subtract(in inertia, in shift);
            inertiaTensorCoM = ToMatrix(atCom, k);
            centerOfMass = JitterConvert.ToX(com);
        }

        static Matrix ToMatrix(JSymmetricMatrix m, float k)
        {
            return new Matrix(k * m.M11, k * m.M12, k * m.M13, 0,
                              k * m.M12, k * m.M22, k * m.M23, 0,
                              k * m.M13, k * m.M23, k * m.M33, 0,
                              0, 0, 0, 1);
        }

        internal MaterialProperties Material
        {
            get { return materials.Count > 0 ? materials[0] : new MaterialProperties(0.2f, 0.5f, 0.5f); }
        }

        /// <summary>The Jitter2 shapes of the skin, built on first use.</summary>
        internal List<RigidBodyShape> Shapes
        {
            get
            {
                if (shapes == null)
                {
                    shapes = new List<RigidBodyShape>();
                    foreach (Primitive prim in primitives)
                        prim.CreateShapes(shapes);
                }
                return shapes;
            }
        }

        /// <summary>Puts the skin's shapes on a rigid body and sets its material.</summary>
        internal void AttachTo(RigidBody body)
        {
            holder = body;
            foreach (RigidBodyShape shape in Shapes)
                body.AddShape(shape, MassInertiaUpdateMode.Preserve);
            MaterialProperties mat = Material;
            body.Friction = System.Math.Max(0f, mat.DynamicRoughness);
            body.Restitution = MathHelper.Clamp(mat.Elasticity, 0f, 1f);
        }

        /// <summary>Takes the skin's shapes off the rigid body that holds them.</summary>
        internal void Detach()
        {
            if (holder == null)
                return;
            if (holder.IsValid && shapes != null)
                holder.RemoveShapes(shapes, MassInertiaUpdateMode.Preserve);
            holder = null;
        }

        void ShapesChanged()
        {
            RigidBody body = holder;
            Detach();
            shapes = null;
            if (body != null)
                AttachTo(body);
        }
    }
}
