/*
 * A breakable box pairs a drawn Entity with a separate JigLibX box body built from the same mesh:
 * the body simulates and the entity draws. Each box is created hidden and inactive. Enable shows
 * it, wakes it and places it, and Disable hides it and stops its body. Update must run every frame
 * to copy the body's transform onto the entity.
 */
using Microsoft.Xna.Framework;
using AvatarCar.PhysicObjects;

/////////////////////////////////////////////////////
public class Destruible
{
    Entity ent;
    PhysicObject physicObject;
    Vector3 scale;

    /////////////////////////////////////////////////////
    public Destruible(cBase dBase, string modelName, Vector3 scale)
    {
        this.scale = scale;

        // ent
        ent = new Entity(
            dBase,
            Entity.cTipoEscena.te_simple,
            Entity.cTipoFisica.f_noFisica,
            modelName,
            cTipoRender.shadows);
        // Turned off so the entity keeps the transform that Update copies in, instead of building
        // its own.
        ent.AutoLocalWorld = false;

        // physicObject
        this.physicObject = new BoxObject(dBase.game, dBase.game.Content.Load<Microsoft.Xna.Framework.Graphics.Model>("Mesh/" + modelName), scale, Matrix.Identity, Entity.POSICIONATOMARPORCULO);
        this.physicObject.PhysicsBody.Mass = 0.5f;
        // The box does not draw itself; the entity draws the mesh.
        this.physicObject.drawable = false;
        dBase.game.Components.Add(this.physicObject);

        Disable();
    }

    /////////////////////////////////////////////////////
    public void Enable(Vector3 pos)
    {
        ent.Fading = 1;
        this.physicObject.PhysicsBody.SetActive();
        this.Position = pos;
    }

    /////////////////////////////////////////////////////
    public void Disable()
    {
        ent.Fading = 0;
        this.physicObject.PhysicsBody.SetInactive();
    }

    /////////////////////////////////////////////////////
    public Vector3 Position
    {
        // Moving the body also resets its orientation to identity.
        set { this.physicObject.PhysicsBody.MoveTo(value, Matrix.Identity); }
    }

    /////////////////////////////////////////////////////
    public void SetVelocity(Vector3 v)
    {
        this.physicObject.PhysicsBody.Velocity = v;
    }

    /////////////////////////////////////////////////////
    public void Update(GameTime gameTime)
    {
        ent.LocalWorld = physicObject.localWorld;
    }
}
