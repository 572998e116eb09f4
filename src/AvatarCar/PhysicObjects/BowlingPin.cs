/*
 * Builds a JigLibX rigid body for a pin from three collision primitives that share one material,
 * gives it mass, places it, offsets the skin and enables it so the physics simulation moves it.
 * Drawing is left to the base class, with a tenfold scale and a diffuse colour.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Physics;

namespace AvatarCar.PhysicObjects
{
    public class BowlingPin : PhysicObject
    {
        public BowlingPin(Game game, Model model, Matrix orientation, 
            Vector3 position) : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // The capsule has radius 0.1 and length 1.3. The box below starts at -0.1 on each axis
            // with sides of 0.2, so it is a cube centred on the origin, and the sphere sits 0.3
            // along z.
            Capsule cylinder = new Capsule(Vector3.Zero, Matrix.Identity,
                0.1f, 1.3f);
            Primitive baseBox = new Box(Vector3.Zero - Vector3.One * 0.1f,
                Matrix.Identity, Vector3.One * 0.2f);
            Primitive sphereProyect = new Sphere(new Vector3(0, 0, 0.3f), 0.3f);

            collision.AddPrimitive(cylinder, new MaterialProperties(0.1f, 0.5f, 0.5f));
            collision.AddPrimitive(baseBox, new MaterialProperties(0.1f, 0.5f, 0.5f));
            collision.AddPrimitive(sphereProyect, new MaterialProperties(0.1f, 0.5f, 0.5f));

            body.CollisionSkin = collision;

            // SetMass runs once all three primitives are on the skin. The vector it returns is
            // negated and applied to the skin as a local transform, which shifts every primitive
            // by that amount.
            Vector3 com = SetMass(0.5f);
            body.MoveTo(position, orientation);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();

            scale = Vector3.One * 10;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }
    }
}
