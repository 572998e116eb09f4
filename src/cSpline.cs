/*
 * A path through the points added, walked in a straight line from each point to the next. The
 * walk is measured in segments: a speed of 1 covers one segment per second (times the length,
 * 1 unless SetAleatLength changes it), so a three-point path walked at 6 reaches its end in a
 * third of a second. Update starts again from the first point at the end; UpdateUntilEnd stops
 * there and sets EndState. The bool of AddPoint marks the last point of a path; the walk simply
 * runs through every point added.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public class cSpline
{
    List<Vector3> listaPuntos = new List<Vector3>();

    // Posicion actual en segmentos (0 = primer punto)
    float posicionActual;
    // Segundos por segmento a velocidad 1
    float longitud = 1.0f;
    bool endState;

    public cSpline()
    {
    }

    public bool EndState
    {
        get { return endState; }
    }

    public void AddPoint(Vector3 punto, bool ultimo)
    {
        listaPuntos.Add(punto);
    }

    public void AddPoint2D(Vector2 punto, bool ultimo)
    {
        listaPuntos.Add(new Vector3(punto.X, punto.Y, 0));
    }

    public void Clear()
    {
        listaPuntos.Clear();
        Restart();
    }

    public void Restart()
    {
        posicionActual = 0;
        endState = false;
    }

    /// <summary>
    /// Da al recorrido una duracion aleatoria, entre la mitad y vez y media la normal
    /// </summary>
    public void SetAleatLength(cBase dBase)
    {
        longitud = 0.5f + (float)dBase.random.NextDouble();
    }

    private float Avance(float speed, GameTime gameTime)
    {
        return speed * (float)gameTime.ElapsedGameTime.TotalSeconds / longitud;
    }

    /// <summary>
    /// Avanza y al llegar al final vuelve a empezar
    /// </summary>
    public void Update(float speed, GameTime gameTime)
    {
        int numSegmentos = listaPuntos.Count - 1;
        if (numSegmentos < 1)
            return;

        posicionActual += Avance(speed, gameTime);
        posicionActual %= numSegmentos;
    }

    /// <summary>
    /// Avanza hasta el ultimo punto y se queda alli
    /// </summary>
    public void UpdateUntilEnd(float speed, GameTime gameTime)
    {
        int numSegmentos = listaPuntos.Count - 1;
        if (numSegmentos < 1)
        {
            endState = true;
            return;
        }

        posicionActual += Avance(speed, gameTime);
        if (posicionActual >= numSegmentos)
        {
            posicionActual = numSegmentos;
            endState = true;
        }
    }

    public Vector3 GetActualPoint()
    {
        if (listaPuntos.Count == 0)
            return Vector3.Zero;

        int i = (int)posicionActual;
        if (i >= listaPuntos.Count - 1)
            return listaPuntos[listaPuntos.Count - 1];

        float f = posicionActual - i;
        return listaPuntos[i] + (listaPuntos[i + 1] - listaPuntos[i]) * f;
    }

    public Vector2 GetActualPoint2D()
    {
        Vector3 punto = GetActualPoint();
        return new Vector2(punto.X, punto.Y);
    }
}
