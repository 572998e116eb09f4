/*
 * Plays a 2D flipbook animation. The constructor loads numbered textures from Textures, named
 * textureBase followed by 0, 1, 2 and so on, and Update advances a fractional frame counter and
 * gives the matching texture to the cObject2D base. The base starts with the "invisible" texture
 * and shows it until the first Update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

/// <summary>
/// Clase c2DAnimation
/// Objeto 2D animado mediante una secuencia de texturas numeradas
/// </summary>
public class c2DAnimation : cObject2D
{
    //Definicion de variables
    #region VARIABLES DE LA CLASE
    private float actualFrame;
    private int totalFrames;
    private List<Texture2D> listaTexturasAnimacion = new List<Texture2D>();
    #endregion

    //Creación del objeto c2DAnimation
    #region CREACION DEL OBJETO
    public c2DAnimation(cBase dBase, string textureBase, int numAnim, Vector2 pos, Vector2 sca) :
        base(dBase, "invisible", pos, sca)
    {
        totalFrames = numAnim;

        //Carga las texturas en una lista. Las texturas estan "numeradas" en su nombre para poder gestionarse en esta forma
        for (int a = 0; a < totalFrames; a++)
        {
            listaTexturasAnimacion.Add(dBase.game.Content.Load<Texture2D>("Textures/" + textureBase + a.ToString()));
        }
    }
    #endregion

    //Refresco de la clase
    #region METODOS
    public void Update(GameTime gameTime, float framesPorSegundo)
    {
        //Avanza el frame actual segun framesPorSegundo y el tiempo transcurrido, y refresca la textura en pantalla
        //cada ciclo
        
        actualFrame += framesPorSegundo * gameTime.ElapsedGameTime.Milliseconds / 1000.0f;

        // Example: framesPorSegundo = 10 and a 16 ms frame add 0.16 frames, and the integer part
        // picks the texture. The counter drops back to 0 once that part reaches totalFrames, so
        // indexes 0 to totalFrames - 1 are shown in turn.
        if ((int)actualFrame >= totalFrames)
            actualFrame = 0;
        Texture = listaTexturasAnimacion[(int)actualFrame];

    }
    #endregion
}
