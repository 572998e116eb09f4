/*
 * Builds a test frame as one rigid body with mass 1, made of a crossbar over two legs, placed 10
 * units above the origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;

namespace AvatarCar.PhysicObjects
{
    public class TestObject : PhysicObject
    {
        public TestObject(Game game, Model model)
            : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            // The crossbar spans x -3 to 3 and y 0 to 1, and the legs drop from y 1 to -3 at the
            // left and right ends, overlapping the bar.
            Box travesano = new Box(new Vector3(-3, 0, -.5f), Matrix.Identity, new Vector3(6, 1, 1));
            Box pataIzquierda = new Box(new Vector3(-3, -3, -.5f), Matrix.Identity, new Vector3(1, 4, 1));
            Box pataDerecha = new Box(new Vector3(2, -3, -.5f), Matrix.Identity, new Vector3(1, 4, 1));

            collision.AddPrimitive(travesano, new MaterialProperties(0.2f, 0.7f, 0.6f));
            collision.AddPrimitive(pataIzquierda, new MaterialProperties(0.2f, 0.7f, 0.6f));
            collision.AddPrimitive(pataDerecha, new MaterialProperties(0.2f, 0.7f, 0.6f));
            body.CollisionSkin = collision;

            // Unlike BoxObject, the skin is not shifted to the centre of mass.
            SetMass(1.0f);

            body.MoveTo(Vector3.Up * 10, Matrix.Identity);
            body.EnableBody();
        }

        /// <summary>
        /// Nothing is changed, so the effect keeps whatever settings it already has.
        /// </summary>
        public override void ApplyEffects(BasicEffect effect)
        {
        }
    }
}
