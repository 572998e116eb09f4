/*
 * Manages one pickup item: a model entity shown at a given spot when enabled, and faded out and
 * parked far away when disabled. A fire particle system is created with it and added to
 * dBase.particleList. Update advances rotItem while the item is visible and emits fire at the
 * entity each call, and turns the fire off when the item is hidden.
 */
using System;
using Microsoft.Xna.Framework;

public class cItem
{
    private Entity entItem;
    
    private Vector3 posWhenDisabled;
    private Vector3 offsetItem;

    private float rotItem;

    private Particle3DSample.FuegoItem fuegoItem;

    public cItem(cBase dBase, int index, String modelName)
    {
        // Each index gets its own far-off spot; for example, index 2 puts it at x = 100199.
        this.posWhenDisabled =
            new Vector3(99999 + (index * 100), 0, 0);

        this.offsetItem = new Vector3(10, 8, 0);



            this.entItem =
                new Entity(dBase, Entity.cTipoEscena.te_simple,
                    Entity.cTipoFisica.f_noFisica, modelName, cTipoRender.shadows);
            
        

            fuegoItem = new Particle3DSample.FuegoItem(dBase);
            fuegoItem.Initialize();
            dBase.particleList.Add(fuegoItem);

        Disable();
    }

    public void Enable(Vector3 pos)
    {
        // Fading also serves as the visible flag that Update tests with >= 1.
        entItem.Fading = 1.0f;
        this.Position = pos;
    }

    public void Disable()
    {
        entItem.Fading = 0.0f;
        this.Position = posWhenDisabled;
    }

    #region Propiedades
    public Vector3 Position
    {
        set { this.entItem.Position = value; }
    }
    #endregion


    public void Update(Camera camera, GameTime gameTime)
    {
        if (entItem.Fading >= 1)
        {
            rotItem += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
            // Wraps the angle back to zero once it passes pi.
            if (rotItem > ((float)Math.PI))
            {
                rotItem = 0.0f;
            }



            {
                fuegoItem.Enabled = true;
                // Adds one particle per call at the entity's world position, with no starting
                // velocity.
                fuegoItem.AddParticle(entItem.LocalWorld.Translation, Vector3.Zero);
                fuegoItem.SetCamera(camera.ViewMatrix, camera.ProjectionMatrix);
            }
        }
        else
        {
            fuegoItem.Enabled = false;
        }

    }
}
