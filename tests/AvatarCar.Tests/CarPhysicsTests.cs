// The car on the placeholder ground, built as cCoche and Entity build it: it rests with four wheels
// on the floor, drives forward along +X, and leaves the floor after a jump and lands again.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using AvatarCar.PhysicObjects;
using Xunit;

public class CarPhysicsTests
{
    const float Frame = 1.0f / 60.0f;

    class TerrainOnly : CollisionSkinPredicate1
    {
        public override bool ConsiderSkin(CollisionSkin skin0) { return skin0.name == "terreno"; }
    }

    [Fact]
    public void CarRestsDrivesJumpsAndLands()
    {
        Game game = new Game();
        PhysicsSystem physics = new PhysicsSystem();

        TriangleMeshObject ground = new TriangleMeshObject(game, game.Content.Load<Model>("Mesh/Escenarios/Pista1/base"),
            Matrix.Identity, Vector3.Zero);
        ground.PhysicsSkin.name = "terreno";
        ground.PhysicsBody.SetActive();
        ground.Enable();

        CarObject car = new CarObject(game, game.Content.Load<Model>(@"Mesh/Coches/coche_1/A/coche"),
            game.Content.Load<Model>(@"Mesh/Otros/wheel"),
            true, true, 0.0f, 0, 0, 2, .2f, .6f, 0.00f, 0.45f, 0.30f, 1, 130.0f, 0.8f * physics.Gravity.Length());
        car.Car.EnableCar();
        car.Car.Chassis.Body.AllowFreezing = false;
        car.Car.SetupDefaultWheels(false, new Vector3(-1.4f, 0.05f, -1.5f), new Vector3(1.5f, 0.05f, -1.2f),
            new Vector3(-1.4f, 0.05f, 1.5f), new Vector3(1.5f, 0.05f, 1.2f), 0.6f, 0.4f, 0.6f, 0.4f);
        car.Car.Chassis.Body.MoveTo(new Vector3(0, 0.5f, 0), Matrix.Identity);
        car.PhysicsBody.SetActive();

        // Resting.
        car.Car.Accelerate = 0.0f;
        for (int i = 0; i < 120; i++)
            physics.Integrate(Frame);
        Body chassis = car.Car.Chassis.Body;
        Assert.Equal(4, car.Car.NumWheelsOnFloor);
        Assert.InRange(chassis.Position.Y, 0.3f, 1.0f);
        Assert.InRange(chassis.Velocity.Length(), 0.0f, 0.2f);

        float frac; CollisionSkin skin; Vector3 pos, normal;
        Assert.True(physics.CollisionSystem.SegmentIntersect(out frac, out skin, out pos, out normal,
            new Segment(chassis.Position + new Vector3(0, 1000, 0), Vector3.Down * 10000), new TerrainOnly()));
        Assert.Same(ground.PhysicsSkin, skin);
        Assert.InRange(pos.Y, -0.01f, 0.01f);

        // Driving forward.
        float startX = chassis.Position.X;
        car.Car.Accelerate = 1.0f;
        for (int i = 0; i < 120; i++)
            physics.Integrate(Frame);
        Assert.True(chassis.Velocity.X > 5.0f);
        Assert.True(chassis.Position.X > startX + 5.0f);
        Assert.Equal(4, car.Car.NumWheelsOnFloor);

        // Jumping, then landing.
        chassis.Velocity += new Vector3(0, 9, 0);
        bool leftFloor = false, landed = false;
        for (int i = 0; i < 300 && !landed; i++)
        {
            physics.Integrate(Frame);
            if (car.Car.NumWheelsOnFloor == 0)
                leftFloor = true;
            else if (leftFloor && car.Car.NumWheelsOnFloor == 4)
                landed = true;
        }
        Assert.True(leftFloor);
        Assert.True(landed);
        for (int i = 0; i < 120; i++)
            physics.Integrate(Frame);
        Assert.Equal(4, car.Car.NumWheelsOnFloor);
        Assert.InRange(chassis.Position.Y, 0.3f, 1.0f);
    }
}
