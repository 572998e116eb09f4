/*
 * Builds a physics box of the given side lengths as one JigLibX box primitive with mass 1, places
 * it at the given position, and draws the model scaled to the box in the object's colour.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;

namespace AvatarCar.PhysicObjects
{
    public class BoxObject : PhysicObject
    {
        public BoxObject(Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
            : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // Offsetting the corner by half the side lengths centres the box on the body's origin.
            collision.AddPrimitive(new Box(-.5f * sideLengths,orientation, sideLengths), 
                new MaterialProperties(0.8f, 0.8f, 0.7f));
            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            //Posicionar el objeto
            body.MoveTo(position, Matrix.Identity);

            // SetMass returns the centre of mass; shifting the skin by its negative puts that
            // centre at the body's origin.
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com,Matrix.Identity));
            body.EnableBody();

            // Scaling the model by the side lengths makes its drawn size match the collision box.
            this.scale = sideLengths;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = this.color;
        }
    }
}
