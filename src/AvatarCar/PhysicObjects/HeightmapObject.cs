/*
 * Builds a static JigLibX collision surface from the height samples stored in a model's Tag, so
 * vehicles can drive on terrain drawn from the same model. The constructor copies the heights into
 * an Array2D, wraps them in a Heightmap primitive placed at the given shift, and registers the
 * skin with the current physics system. A physics system must therefore already exist when the
 * object is constructed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Utils;

namespace AvatarCar.PhysicObjects
{
    public class HeightmapObject : PhysicObject
    {
        #region Constructors
        public HeightmapObject(Game game, Model model, Vector2 shift)
            : base(game, model)
        {
            body = new JigLibX.Physics.Body();
            collision = new CollisionSkin(null);

            // The model must carry a HeightMapInfo tag; with any other tag, info is null and the
            // next line throws.
            HeightMapInfo info = model.Tag as HeightMapInfo;

            Array2D array = new Array2D(info.heights.GetLength(0), info.heights.GetLength(1));
            for (int x = 0; x < info.heights.GetLength(0); x++)
            {
                for (int z = 0; z < info.heights.GetLength(1); z++)
                {
                    array.SetAt(x, z, info.heights[x, z]);
                }
            }
            body.MoveTo(new Vector3(shift.X, 0, shift.Y), Matrix.Identity);
            // The grid spacing is 1 on both axes, so adjacent height samples are one world unit
            // apart, and the primitive sits at the same X/Z shift the body was moved to.
            collision.AddPrimitive(
                new Heightmap(array, shift.X, shift.Y, 1, 1),
                new JigLibX.Collision.MaterialProperties(0.7f, 0.7f, 0.6f));
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Enables per-pixel lighting on the effect.
        /// </summary>
        public override void ApplyEffects(BasicEffect effect)
        {
            effect.PreferPerPixelLighting = true;
        }
        #endregion
    }
}
