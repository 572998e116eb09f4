// Stand-in for JigLibX (JigLibX.Physics.Body), handing its physics to Jitter2: while a body is
// enabled and active it is a Jitter2 rigid body holding its skin's shapes; otherwise it keeps its
// state here, out of Jitter2's world, and takes no part in contacts or casts.
using System;
using Microsoft.Xna.Framework;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using JigLibX.Collision;
using JigLibX.Math;

namespace JigLibX.Physics
{
    public class Body
    {
        PhysicsSystem system;
        RigidBody rigidBody;
        CollisionSkin collisionSkin;

        Vector3 position;
        JQuaternion orientation = JQuaternion.Identity;
        Vector3 velocity;
        Vector3 angularVelocity;
        float mass = 1.0f;
        JSymmetricMatrix inertia = new JSymmetricMatrix(1, 0, 0, 1, 0, 1);
        bool immovable;
        bool allowFreezing = true;
        bool enabled;
        bool active = true;

        public Body()
        {
        }

        public CollisionSkin CollisionSkin
        {
            get { return collisionSkin; }
            set
            {
                if (collisionSkin != null && rigidBody != null)
                    collisionSkin.Detach();
                collisionSkin = value;
                if (collisionSkin != null && rigidBody != null)
                    collisionSkin.AttachTo(rigidBody);
            }
        }

        public Vector3 Position
        {
            get { return rigidBody != null ? JitterConvert.ToX(rigidBody.Position) : position; }
            set
            {
                position = value;
                if (rigidBody != null)
                    rigidBody.Position = JitterConvert.ToJ(value);
            }
        }

        /// <summary>The rotation of the body (any scale or translation given is stripped).</summary>
        public Matrix Orientation
        {
            get { return JitterConvert.ToMatrix(rigidBody != null ? rigidBody.Orientation : orientation); }
            set
            {
                orientation = JitterConvert.ToJQuaternion(value);
                if (rigidBody != null)
                    rigidBody.Orientation = orientation;
            }
        }

        public Vector3 Velocity
        {
            get { return rigidBody != null ? JitterConvert.ToX(rigidBody.Velocity) : velocity; }
            set
            {
                velocity = value;
                if (IsDynamicInWorld)
                    rigidBody.Velocity = JitterConvert.ToJ(value);
            }
        }

        public Vector3 AngularVelocity
        {
            get { return rigidBody != null ? JitterConvert.ToX(rigidBody.AngularVelocity) : angularVelocity; }
            set
            {
                angularVelocity = value;
                if (IsDynamicInWorld)
                    rigidBody.AngularVelocity = JitterConvert.ToJ(value);
            }
        }

        /// <summary>The mass (the inertia is left as it is).</summary>
        public float Mass
        {
            get { return mass; }
            set
            {
                mass = value;
                PushMass();
            }
        }

        /// <summary>The inertia tensor about the centre of mass, in body coordinates.</summary>
        public Matrix BodyInertia
        {
            set
            {
                inertia = new JSymmetricMatrix(value.M11, value.M12, value.M13, value.M22, value.M23, value.M33);
                PushMass();
            }
        }

        public void SetBodyInertia(float xx, float yy, float zz)
        {
            inertia = new JSymmetricMatrix(xx, 0, 0, yy, 0, zz);
            PushMass();
        }

        /// <summary>An immovable body is static: it supports others and is never moved by them.</summary>
        public bool Immovable
        {
            get { return immovable; }
            set
            {
                immovable = value;
                if (rigidBody != null)
                {
                    rigidBody.MotionType = immovable ? MotionType.Static : MotionType.Dynamic;
                    PushMass();
                }
            }
        }

        /// <summary>Whether the body may fall asleep when it comes to rest.</summary>
        public bool AllowFreezing
        {
            get { return allowFreezing; }
            set
            {
                allowFreezing = value;
                if (rigidBody != null)
                    PushFreezing();
            }
        }

        /// <summary>Places the body, at rest, wherever it is (in the world or out of it).</summary>
        public void MoveTo(Vector3 pos, Matrix orient)
        {
            Position = pos;
            Orientation = orient;
            Velocity = Vector3.Zero;
            AngularVelocity = Vector3.Zero;
        }

        public void EnableBody()
        {
            enabled = true;
            UpdateMembership();
        }

        public void DisableBody()
        {
            enabled = false;
            UpdateMembership();
        }

        public void SetActive()
        {
            active = true;
            UpdateMembership();
        }

        public void SetInactive()
        {
            active = false;
            UpdateMembership();
        }

        internal RigidBody RigidBody
        {
            get { return rigidBody; }
        }

        bool IsDynamicInWorld
        {
            get { return rigidBody != null && !immovable; }
        }

        /// <summary>
        /// Puts the body into Jitter2's world when it is both enabled and active, and takes it out
        /// otherwise; nothing happens when it is already where it should be.
        /// </summary>
        void UpdateMembership()
        {
            bool inWorld = enabled && active;
            if (inWorld && rigidBody == null)
                EnterWorld();
            else if (!inWorld && rigidBody != null)
                LeaveWorld();
        }

        void EnterWorld()
        {
            if (system == null)
                system = PhysicsSystem.CurrentPhysicsSystem;
            if (system == null)
                throw new InvalidOperationException("A PhysicsSystem must exist before a body is enabled.");
            RigidBody rb = system.World.CreateRigidBody();
            rb.Tag = this;
            rb.MotionType = immovable ? MotionType.Static : MotionType.Dynamic;
            rb.Position = JitterConvert.ToJ(position);
            rb.Orientation = orientation;
            rigidBody = rb;
            PushMass();
            PushFreezing();
            if (collisionSkin != null)
                collisionSkin.AttachTo(rb);
            if (!immovable)
            {
                rb.Velocity = JitterConvert.ToJ(velocity);
                rb.AngularVelocity = JitterConvert.ToJ(angularVelocity);
            }
        }

        void LeaveWorld()
        {
            RigidBody rb = rigidBody;
            position = JitterConvert.ToX(rb.Position);
            orientation = rb.Orientation;
            velocity = JitterConvert.ToX(rb.Velocity);
            angularVelocity = JitterConvert.ToX(rb.AngularVelocity);
            if (collisionSkin != null)
                collisionSkin.Detach();
            rigidBody = null;
            system.World.Remove(rb);
        }

        void PushMass()
        {
            if (rigidBody == null || immovable || mass <= 0)
                return;
            JSymmetricMatrix inertiaCopy = inertia;
            rigidBody.SetMassInertia(in inertiaCopy, mass, false);
        }

        void PushFreezing()
        {
            if (immovable)
                return;
            rigidBody.DeactivationTime = allowFreezing ? TimeSpan.FromSeconds(1) : TimeSpan.FromDays(365);
        }
    }
}
