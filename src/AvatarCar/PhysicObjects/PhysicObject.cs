/*
 * Base of the game's physics objects: a drawable component that holds a JigLibX body and its
 * collision skin. SetMass gives the body a mass and an inertia from the skin's primitives and
 * returns the centre of mass. localWorld is the draw transform (scale, then the body's orientation
 * and position), read from the body every time so it is current even while nothing is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Physics;
using JigLibX.Collision;

namespace AvatarCar.PhysicObjects
{
    public abstract class PhysicObject : DrawableGameComponent
    {
        protected Body body;
        protected CollisionSkin collision;

        protected Model model;
        protected Vector3 color;
        protected Vector3 scale = Vector3.One;

        //Si es false, el objeto no se pinta
        public bool drawable = true;

        public PhysicObject(Game game, Model model)
            : base(game)
        {
            this.model = model;
            color = Vector3.One;
        }

        public Body PhysicsBody
        {
            get { return body; }
        }

        public CollisionSkin PhysicsSkin
        {
            get { return collision; }
        }

        public Matrix localWorld
        {
            get { return Matrix.CreateScale(scale) * body.Orientation * Matrix.CreateTranslation(body.Position); }
        }

        /// <summary>
        /// Gives the body the mass, spread over the volume of the skin's primitives, and the
        /// inertia about their centre of mass; returns that centre in body coordinates.
        /// </summary>
        protected Vector3 SetMass(float mass)
        {
            PrimitiveProperties primitiveProperties = new PrimitiveProperties(
                PrimitiveProperties.MassDistributionEnum.Solid, PrimitiveProperties.MassTypeEnum.Mass, mass);

            float totalMass; Vector3 com; Matrix it, itCoM;

            collision.GetMassProperties(primitiveProperties, out totalMass, out com, out it, out itCoM);
            body.BodyInertia = itCoM;
            body.Mass = totalMass;

            return com;
        }

        public abstract void ApplyEffects(BasicEffect effect);

        public override void Draw(GameTime gameTime)
        {
            if (!drawable || model == null)
                return;

            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            Matrix world = localWorld;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.World = transforms[mesh.ParentBone.Index] * world;
                    ApplyEffects(effect);
                }
                mesh.Draw();
            }

            base.Draw(gameTime);
        }
    }
}
