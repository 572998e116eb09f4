/*
 * Builds a static ground plane for the physics world: a plane facing up at distance d carries
 * fixed material values and is registered directly with the collision system.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;

namespace AvatarCar.PhysicObjects
{
	class PlaneObject : PhysicObject
	{
        public PlaneObject(Game game, Model model, float d)
            : base(game, model)
        {
            body = new Body();
            // The skin is created without an owner body, so the plane stays fixed.
            collision = new CollisionSkin(null);

            JigLibX.Geometry.Plane plane =
                new JigLibX.Geometry.Plane(Vector3.Up, d);
            collision.AddPrimitive(plane, new MaterialProperties(0.2f, 0.7f, 0.6f));

            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
        }

        /// <summary>
        /// Left empty, so drawing keeps the effect settings unchanged.
        /// </summary>
        public override void ApplyEffects(BasicEffect effect)
        {
        }
	}
}
