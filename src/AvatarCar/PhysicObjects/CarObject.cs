/*
 * The player's car in the physics world: a JigLibX car (a chassis body on four ray-cast wheels)
 * wrapped as a physics object. localWorld is the chassis' world transform, and worldRueda1..4 are
 * the world transforms of the wheels, in the order the game set them up, each scaled to its
 * radius, spun with the ground speed and hung at its suspension's current length.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Vehicles;

namespace AvatarCar.PhysicObjects
{
    public class CarObject : PhysicObject
    {
        private Car car;
        private float wheelTravel;

        public CarObject(Game game, Model model, Model wheels, bool FWDrive, bool RWDrive,
            float maxSteerAngle, float steerRate, float wheelSideFriction, float wheelFwdFriction,
            float wheelTravel, float wheelRadius, float wheelZOffset, float wheelRestingFrac,
            float wheelDampingFrac, int wheelNumRays, float driveTorque, float gravity)
            : base(game, model)
        {
            car = new Car(FWDrive, RWDrive, maxSteerAngle, steerRate, wheelSideFriction, wheelFwdFriction,
                wheelTravel, wheelRadius, wheelZOffset, wheelRestingFrac, wheelDampingFrac, wheelNumRays,
                driveTorque, gravity);

            this.body = car.Chassis.Body;
            this.collision = car.Chassis.Skin;
            this.wheelTravel = wheelTravel;
        }

        public Car Car
        {
            get { return car; }
        }

        public Matrix worldRueda1 { get { return GetWheelWorld(0); } }
        public Matrix worldRueda2 { get { return GetWheelWorld(1); } }
        public Matrix worldRueda3 { get { return GetWheelWorld(2); } }
        public Matrix worldRueda4 { get { return GetWheelWorld(3); } }

        private Matrix GetWheelWorld(int indice)
        {
            Wheel rueda = car.Wheels[indice];

            //La rueda cuelga de su anclaje lo que no esta comprimida la suspension
            Vector3 centro = rueda.Pos + (rueda.Displacement - wheelTravel) * Vector3.Up;

            return Matrix.CreateScale(2.0f * rueda.Radius) * Matrix.CreateRotationZ(-rueda.AxisAngle) *
                Matrix.CreateTranslation(centro) * body.Orientation * Matrix.CreateTranslation(body.Position);
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }
    }
}
