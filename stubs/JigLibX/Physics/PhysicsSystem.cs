// Stand-in for JigLibX (JigLibX.Physics.PhysicsSystem), handing its physics to Jitter2: it owns a
// Jitter2 World, stepped on one thread.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Jitter2;
using Jitter2.Collision;
using JigLibX.Collision;
using JigLibX.Math;
using JigLibX.Vehicles;

namespace JigLibX.Physics
{
    /// <summary>The physics world: bodies, their skins, and the cars driving on them.</summary>
    public class PhysicsSystem
    {
        static PhysicsSystem currentPhysicsSystem;

        readonly World world;
        readonly CollisionSystem collisionSystem;
        internal readonly List<Car> cars = new List<Car>();

        public PhysicsSystem()
        {
            world = new World();
            world.NarrowPhaseFilter = new TriangleEdgeCollisionFilter();
            world.Gravity = new Jitter2.LinearMath.JVector(0, -9.81f, 0);
            collisionSystem = new CollisionSystem(world);
            currentPhysicsSystem = this;
        }

        /// <summary>The last physics system made.</summary>
        public static PhysicsSystem CurrentPhysicsSystem
        {
            get { return currentPhysicsSystem; }
        }

        public CollisionSystem CollisionSystem
        {
            get { return collisionSystem; }
        }

        public Vector3 Gravity
        {
            get { return JitterConvert.ToX(world.Gravity); }
            set { world.Gravity = JitterConvert.ToJ(value); }
        }

        internal World World
        {
            get { return world; }
        }

        /// <summary>
        /// Advances the world by dt seconds: the enabled cars' wheel forces first, then one
        /// Jitter2 step.
        /// </summary>
        public void Integrate(float dt)
        {
            if (dt <= 0)
                return;
            foreach (Car car in cars)
                car.AddWheelForces(dt);
            world.Step(dt, false);
            foreach (Car car in cars)
                car.AfterStep(dt);
        }
    }
}
