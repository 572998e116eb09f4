/*
 * Builds a physics body shaped like a cylinder from three collision primitives: a capsule and two
 * square boxes turned 45 degrees apart. Their overlap gives an octagonal cross-section with flat
 * ends. The mass is set, the skin is shifted so the body turns about its centre of mass, and an
 * inertia is computed by hand. The body is then placed upright and enabled, and the model is
 * scaled to match.
 */
using System;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AvatarCar.PhysicObjects
{
	public class CylinderObject : PhysicObject
	{
        public CylinderObject(Game game, float radius, float length, Vector3 position, Model model)
            : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);


            // The length must cover both end caps, so length must be at least 2 * radius; for
            // example, radius 1 and length 1.5 throws.
            if (length - 2 * radius < 0)
            {
                throw new ArgumentException("Radius must be at least half length");
            }

            // The capsule's inner segment is length - 2r, so its rounded caps end exactly at the
            // full length; for example, r = 1 and length = 4 gives a segment of 2.
            Capsule capsule = new Capsule(
                Vector3.Zero, Matrix.Identity, radius,
                length - 2 * radius);

            // This is the side of a square inscribed in a circle of the given radius, r * sqrt(2);
            // for example, r = 1 gives about 1.414.
            float boxWidth = 2 * radius / (float)Math.Sqrt(2);
            Vector3 boxPos = new Vector3(
                -0.5f * boxWidth, -0.5f * boxWidth, -radius);

            Box box1 = new Box(
                boxPos, Matrix.Identity,
                new Vector3(boxWidth, boxWidth, length));

            // The same box rotated 45 degrees about Z; together with box1 it fills out an octagon
            // close to the circle.
            Box box2 = new Box(
                Vector3.Transform(boxPos, Matrix.CreateRotationZ(
                    MathHelper.PiOver4)),
                Matrix.CreateRotationZ(MathHelper.PiOver4),
                new Vector3(boxWidth, boxWidth, length));


            collision.AddPrimitive(capsule,
                new MaterialProperties(0.8f, 0.8f, 0.7f));
            collision.AddPrimitive(box1,
                new MaterialProperties(0.8f, 0.8f, 0.7f));
            collision.AddPrimitive(box2,
                new MaterialProperties(0.8f, 0.8f, 0.7f));



            body.CollisionSkin = collision;

            // Sort out mass properties
            Vector3 com = SetMass(1.0f);

            // Shifting the primitives by -com puts the centre of mass at the body origin, so
            // rotation happens about it.
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(
                -com, Matrix.Identity));

            float m = body.Mass;

            // A solid cylinder about its centre: the axial term goes to Z, the symmetry axis, and
            // X and Y share the term across it.
            float ix = 0.25f * m * radius * radius +

                (1.0f / 12.0f) * m * length * length;
            float iy = ix;

            float iz = 0.5f * m * radius * radius;

            body.SetBodyInertia(ix, iy, iz);

            // Set pos and orientation
            body.MoveTo(position, Matrix.CreateRotationX(MathHelper.PiOver2));
            body.EnableBody();

            // Scale the model to fit
            this.scale = new Vector3(radius, radius, length * 0.5f);
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = this.color;
        }
	}
}
