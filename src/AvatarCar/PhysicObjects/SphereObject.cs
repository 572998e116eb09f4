/*
 * Builds a JigLibX rigid body with one sphere collision primitive for a PhysicObject, then places
 * and enables it in the physics world during construction. It also sets the draw scale so the unit
 * model matches the radius. ApplyEffects then tints the model with the object's color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Utils;


namespace AvatarCar.PhysicObjects
{
    /// <summary>
    /// SphereObject
    /// --------------------------------------------------------------------------------------------
    /// Implementacion de la clase SphereObject que define un elemento esférico en el mundo físico
    /// </summary>
    public class SphereObject : PhysicObject
    {
        //Constructor del objeto SphereObject
        #region CONSTRUCTOR
        public SphereObject(Game game, Model model, float radius, Matrix orientation, Vector3 position):base(game, model)
        {
            // Activacion 
            body = new Body();
            collision = new CollisionSkin(body);
            collision.AddPrimitive(new Sphere(Vector3.Zero, radius),
                                   new MaterialProperties(0.9f, 0.7f, 0.6f));
            body.CollisionSkin = collision;
            // The skin is attached to the body before SetMass is called with mass 10. The
            // centre-of-mass vector that SetMass returns is added to the requested position in
            // MoveTo.
            Vector3 com = SetMass(10.0f);
            body.MoveTo(position + com, orientation);
            body.EnableBody();

            //Fijo la dimension de su radio en cada escala para que se corresponda con su modelo 
            scale = Vector3.One * radius;

        }
        #endregion

        //Metodos de refresco y aplicacion de efectos sobre este objeto
        #region METODOS

        /// <summary>
        /// ApplyEffects
        /// Para poner color en este objeto se sobrescribe el metodo
        /// </summary>
        /// <param name="effect"></param>
        public override void ApplyEffects(BasicEffect effect)
		{
			effect.DiffuseColor = color;
		}
        
        #endregion


    }
}
