// Stand-in for JigLibX (JigLibX.Vehicles: Car, Chassis, Wheel), handing its physics to Jitter2: a
// chassis rigid body with a car-sized box skin of its own, held up and driven by four ray-cast
// wheels whose forces are applied before each world step.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MathHelper = Microsoft.Xna.Framework.MathHelper;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;

namespace JigLibX.Vehicles
{
    /// <summary>The car's body and its box skin.</summary>
    public class Chassis
    {
        // A car's size of its own (the car travels along +X), its bottom level with the
        // wheels' attachment points.
        internal static readonly Vector3 BoxSize = new Vector3(4.0f, 1.2f, 2.0f);
        internal static readonly Vector3 BoxCentre = new Vector3(0.0f, 0.6f, 0.0f);
        internal const float ChassisMass = 100.0f;

        readonly Body body;
        readonly CollisionSkin skin;

        internal Chassis()
        {
            body = new Body();
            skin = new CollisionSkin(body);
            skin.AddPrimitive(new Box(BoxCentre - 0.5f * BoxSize, Matrix.Identity, BoxSize),
                new MaterialProperties(0.0f, 0.5f, 0.4f));
            body.CollisionSkin = skin;
            body.Mass = ChassisMass;
            float k = ChassisMass / 12.0f;
            body.SetBodyInertia(k * (BoxSize.Y * BoxSize.Y + BoxSize.Z * BoxSize.Z),
                                k * (BoxSize.X * BoxSize.X + BoxSize.Z * BoxSize.Z),
                                k * (BoxSize.X * BoxSize.X + BoxSize.Y * BoxSize.Y));
        }

        public Body Body { get { return body; } }
        public CollisionSkin Skin { get { return skin; } }
    }

    /// <summary>One ray-cast wheel, hanging from a point of the chassis.</summary>
    public class Wheel
    {
        internal bool driven;
        internal float angularVelocity;

        internal Wheel(Vector3 pos, float radius, bool driven)
        {
            Pos = pos;
            Radius = radius;
            this.driven = driven;
        }

        /// <summary>Attachment point, chassis coordinates; the wheel hangs below it.</summary>
        public Vector3 Pos { get; private set; }
        public float Radius { get; private set; }
        /// <summary>How far the suspension is compressed (0 = fully extended, up to the travel).</summary>
        public float Displacement { get; internal set; }
        /// <summary>Spin of the wheel about its axle (radians, about the chassis' Z axis).</summary>
        public float AxisAngle { get; internal set; }
        public bool OnFloor { get; internal set; }
    }

    /// <summary>A car: a chassis and four ray-cast wheels.</summary>
    public class Car
    {
        const float ChassisMass = Chassis.ChassisMass;

        readonly bool fwDrive;
        readonly bool rwDrive;
        readonly float wheelSideFriction;
        readonly float wheelFwdFriction;
        readonly float wheelTravel;
        readonly float wheelRestingFrac;
        readonly float wheelDampingFrac;
        readonly float driveTorque;
        readonly float gravity;

        readonly Chassis chassis;
        readonly List<Wheel> wheels = new List<Wheel>();
        readonly PhysicsSystem system;

        float accelerate;
        float hBrake;

        public Car(bool FWDrive, bool RWDrive, float maxSteerAngle, float steerRate, float wheelSideFriction,
            float wheelFwdFriction, float wheelTravel, float wheelRadius, float wheelZOffset, float wheelRestingFrac,
            float wheelDampingFrac, int wheelNumRays, float driveTorque, float gravity)
        {
            fwDrive = FWDrive;
            rwDrive = RWDrive;
            this.wheelSideFriction = wheelSideFriction;
            this.wheelFwdFriction = wheelFwdFriction;
            this.wheelTravel = wheelTravel;
            this.wheelRestingFrac = wheelRestingFrac;
            this.wheelDampingFrac = wheelDampingFrac;
            this.driveTorque = driveTorque;
            this.gravity = gravity;
            system = PhysicsSystem.CurrentPhysicsSystem;
            chassis = new Chassis();

            // A default layout until the game sets its own.
            float x = 0.5f * Chassis.BoxSize.X - wheelRadius;
            float z = 0.5f * Chassis.BoxSize.Z;
            SetupDefaultWheels(false, new Vector3(x, wheelZOffset, -z), new Vector3(-x, wheelZOffset, -z),
                new Vector3(x, wheelZOffset, z), new Vector3(-x, wheelZOffset, z),
                wheelRadius, wheelRadius, wheelRadius, wheelRadius);
        }

        public Chassis Chassis { get { return chassis; } }
        public List<Wheel> Wheels { get { return wheels; } }

        /// <summary>Drive, 0..1 (more for stronger engines).</summary>
        public float Accelerate { get { return accelerate; } set { accelerate = value; } }
        /// <summary>Brake, 0..1.</summary>
        public float HBrake { get { return hBrake; } set { hBrake = value; } }

        public int NumWheelsOnFloor
        {
            get
            {
                int count = 0;
                foreach (Wheel wheel in wheels)
                    if (wheel.OnFloor)
                        count++;
                return count;
            }
        }

        /// <summary>Puts the chassis into the physics and lets the wheels work on it.</summary>
        public void EnableCar()
        {
            chassis.Body.EnableBody();
            if (system != null && !system.cars.Contains(this))
                system.cars.Add(this);
        }

        /// <summary>
        /// Replaces the four wheels: attachment points in chassis coordinates (the car travels
        /// along +X, so front wheels have the larger X) and radii. The flag changes nothing here.
        /// </summary>
        public void SetupDefaultWheels(bool unusedFlag, Vector3 w1, Vector3 w2, Vector3 w3, Vector3 w4,
            float r1, float r2, float r3, float r4)
        {
            Vector3[] pos = { w1, w2, w3, w4 };
            float[] radius = { r1, r2, r3, r4 };
            float meanX = 0.25f * (w1.X + w2.X + w3.X + w4.X);
            wheels.Clear();
            for (int i = 0; i < 4; i++)
            {
                bool front = pos[i].X > meanX;
                wheels.Add(new Wheel(pos[i], radius[i], front ? fwDrive : rwDrive));
            }
        }

        /// <summary>Suspension, drive, brake and friction of each wheel, as impulses for this step.</summary>
        internal void AddWheelForces(float dt)
        {
            RigidBody rb = chassis.Body.RigidBody;
            if (rb == null)
            {
                foreach (Wheel wheel in wheels)
                    wheel.OnFloor = false;
                return;
            }

            JVector position = rb.Position;
            JMatrix rotation = JMatrix.CreateFromQuaternion(rb.Orientation);
            JVector up = JVector.Transform(JVector.UnitY, rotation);
            JVector forward = JVector.Transform(JVector.UnitX, rotation);
            JVector velocity = rb.Velocity;
            JVector angularVelocity = rb.AngularVelocity;

            float massPerWheel = ChassisMass / wheels.Count;
            float spring = massPerWheel * gravity / (wheelRestingFrac * wheelTravel);
            float damping = wheelDampingFrac * 2.0f * (float)System.Math.Sqrt(spring * massPerWheel);
            CollisionSkin ownSkin = chassis.Skin;

            JVector[] impulses = new JVector[wheels.Count];
            JVector[] points = new JVector[wheels.Count];
            for (int i = 0; i < wheels.Count; i++)
            {
                Wheel wheel = wheels[i];
                JVector attach = position + JVector.Transform(JitterConvert.ToJ(wheel.Pos), rotation);
                float rayLength = wheelTravel + wheel.Radius;
                float frac;
                CollisionSkin skin;
                JVector normal;
                bool hit = system.CollisionSystem.RayCast(attach, -rayLength * up,
                    s => s != ownSkin, out frac, out skin, out normal);
                wheel.OnFloor = hit;
                if (!hit)
                {
                    wheel.Displacement = 0;
                    continue;
                }

                float distance = frac * rayLength;
                float compression = MathHelper.Clamp(rayLength - distance, 0, wheelTravel);
                wheel.Displacement = compression;

                JVector contact = attach - distance * up;
                JVector pointVelocity = velocity + JVector.Cross(angularVelocity, contact - position);
                // Damping against the speed off the ground (not along the tilted chassis, which
                // would mistake forward speed for bouncing).
                float upSpeed = JVector.Dot(pointVelocity, normal);
                float load = spring * compression - damping * upSpeed;
                if (load < 0)
                    load = 0;
                // The ground pushes along its normal (a free-rolling wheel takes no other load).
                JVector force = load * normal;

                // Forward and side directions along the ground.
                JVector fwd = forward - JVector.Dot(forward, normal) * normal;
                if (fwd.LengthSquared() < 1e-8f)
                {
                    impulses[i] = force * dt;
                    points[i] = contact;
                    continue;
                }
                fwd = JVector.Normalize(fwd);
                JVector side = JVector.Normalize(JVector.Cross(normal, fwd));
                float fwdSpeed = JVector.Dot(pointVelocity, fwd);
                float sideSpeed = JVector.Dot(pointVelocity, side);

                // Drive, and the brake against the rolling speed, within the tyre's grip.
                float longitudinal = 0;
                if (wheel.driven)
                    longitudinal += accelerate * driveTorque / wheel.Radius;
                if (hBrake > 0)
                {
                    float stop = massPerWheel * fwdSpeed / dt;
                    float brake = hBrake * wheelFwdFriction * load;
                    longitudinal -= MathHelper.Clamp(stop, -brake, brake);
                }
                float grip = wheelFwdFriction * load;
                longitudinal = MathHelper.Clamp(longitudinal, -grip, grip);

                // Side friction against sliding sideways.
                float sideGrip = wheelSideFriction * load;
                float lateral = -MathHelper.Clamp(massPerWheel * sideSpeed / dt, -sideGrip, sideGrip);

                // Drive and friction push at the height of the centre of mass, so they do not
                // pitch or roll the car.
                impulses[i] = force * dt;
                points[i] = contact;
                JVector traction = (longitudinal * dt) * fwd + (lateral * dt) * side;
                JVector level = contact + JVector.Dot(position - contact, up) * up;
                rb.ApplyImpulse(in traction, in level, true);
            }

            for (int i = 0; i < wheels.Count; i++)
            {
                if (!wheels[i].OnFloor)
                    continue;
                JVector impulse = impulses[i];
                JVector point = points[i];
                rb.ApplyImpulse(in impulse, in point, true);
            }
        }

        /// <summary>Turns the wheels with the ground speed (they keep spinning in the air).</summary>
        internal void AfterStep(float dt)
        {
            RigidBody rb = chassis.Body.RigidBody;
            if (rb == null)
                return;
            JMatrix rotation = JMatrix.CreateFromQuaternion(rb.Orientation);
            JVector forward = JVector.Transform(JVector.UnitX, rotation);
            float speed = JVector.Dot(rb.Velocity, forward);
            foreach (Wheel wheel in wheels)
            {
                if (wheel.OnFloor)
                    wheel.angularVelocity = hBrake > 0 ? 0 : speed / wheel.Radius;
                wheel.AxisAngle = (wheel.AxisAngle + wheel.angularVelocity * dt) % MathHelper.TwoPi;
            }
        }
    }
}
