/*
 * Shows a non-negative integer on screen as a row of digit sprites. SetValue turns the number into
 * text and gives each used digit slot the texture for its character. It then calls Repositionate,
 * which lays the slots out either centered on the stored position or starting from it. The fading,
 * position and scale setters each push their change to the slots. Draw draws only the first
 * actualLength slots, so spare slots stay hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cCypher2D
{
    // numero maximo d identificadores a mostrar... en pantalla
    private int numMaxDigits;
    // longitud actual del multidigito allocado
    private int actualLength;

    // distancia entre los digitos 
    private float bDistance;
    // valor almacenado en el multidigito
    private String stringValue;

    // posiciones, escalas, alphas
    private Vector2 position;
    private Vector2 scale;
    private float fading;

    /// <summary>
    /// Static, so the ten digit textures are shared by all instances and loaded only once, through
    /// the content manager of the first instance built.
    /// </summary>
    private static List<Texture2D> listaTexturasDigitos = new List<Texture2D>();
    // lista de digitos
    private List<cObject2D> listaDigitos = new List<cObject2D>();

    // formas de reposicionado...
    public enum cTipoReposicionado { center, left }
    /// <summary>
    /// Defaults to center, the enum's first value, until the caller changes it.
    /// </summary>
    public cTipoReposicionado tipoReposicionado;

    public cCypher2D(cBase dBase, Vector2 pos, Vector2 sca, int maxDigits)
    {
        position = pos;
        scale = sca;
        bDistance = 0.65f;
        fading = 1f;
        numMaxDigits = maxDigits;
        actualLength = 0;

        // inicializamos y cargamos el multidigito
        for (int i = 0; i < numMaxDigits; i++)
        {
            // Every slot is created up front with the "invisible" texture and zero fade, and it
            // only gets a digit texture once SetValue uses it.
            listaDigitos.Add(new cObject2D(dBase, "invisible", position, scale));
            listaDigitos[i].Fading = 0f;
        }
        if (listaTexturasDigitos.Count <= 0)
        {
            for (int i = 0; i < 10; i++)
            {
                listaTexturasDigitos.Add(dBase.game.Content.Load<Texture2D>("Textures/Digitos/" + i));
            }
        }
    }
    public float Fading
    {
        get { return fading; }
        set
        {
            fading = value;
            // Clamps to 0..1 and copies the result only to the slots currently shown;
            // Repositionate reapplies it to the other slots when they come into use.
            if (fading <= 0f) fading = 0f;
            if (fading >= 1f) fading = 1f;
            for (int i = 0; i < actualLength; i++)
            {
                listaDigitos[i].Fading = Fading;
            }
        }
    }
    /// <summary>
    /// Divides by 1000, so IncrementarFading(250) raises the fade by 0.25, still clamped at 1.
    /// </summary>
    public void IncrementarFading(float f)          { Fading += f / 1000; }
    public void DecrementarFading(float f)          { Fading -= f / 1000; } 

    public void SetValue(int v)
    {
        // Negative values are ignored, and the previous number keeps showing.
        if (v >= 0)
        {
            stringValue = v.ToString();
            actualLength = stringValue.Length;
            // Keeps the leading digits: with three slots, 12345 shows as 123.
            if (actualLength > numMaxDigits) actualLength = numMaxDigits;           // un clamp control ;)
            for (int i = 0; i < actualLength; i++)
            {
                int n = int.Parse(stringValue[i].ToString());
                listaDigitos[i].Texture = listaTexturasDigitos[n];                   // dibujamos la textura...
            }
            Repositionate();                                                    // y reposicionamos...
        }
    }
    private void Repositionate()
    {
        switch (tipoReposicionado)
        {
            case cTipoReposicionado.center:
                for (int i = 0; i < actualLength; i++)
                {
                    listaDigitos[i].Scale = scale;
                    // Centers on the shown digits: for 123 with scale.X 10, the digits sit at
                    // offsets -15, -8.5 and -2 from position, each 6.5 apart (0.65 × 10).
                    listaDigitos[i].Position = position + new Vector2(-0.5f * actualLength * scale.X + bDistance * i * scale.X, 0);
                    listaDigitos[i].Fading = Fading;
                }
                break;
            case cTipoReposicionado.left:
                for (int i = 0; i < actualLength; i++)
                {
                    listaDigitos[i].Scale = scale;
                    listaDigitos[i].Position = position + new Vector2(bDistance * i * scale.X, 0);
                    listaDigitos[i].Fading = Fading;
                }
                break;
        }
    }

    public Vector2 Position2D
    {
        get { return position; }
        set { position = value; Repositionate(); }
    }

    public Vector2 Scale2D
    {
        get { return scale; }
        set { scale = value; Repositionate(); }
    }

    // metodo draw llama a todos los digitos que lo componen...
    public void Draw(SpriteBatch spriteBatch)
    {
        for (int i = 0; i < actualLength; i++)
        {
            listaDigitos[i].Draw(spriteBatch);
        }
    }
}
