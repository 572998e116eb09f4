/*
 * Holds forty obstacle positions for one level section. Each starts at
 * Entity.POSICIONATOMARPORCULO, so indices 0 to 39 exist before any is assigned.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

public class cDefinicionSeccionNivel
{
    private cBase dBase;
    public List<Vector3> listaPosicionesObstaculos = new List<Vector3>();
    public cDefinicionSeccionNivel(cBase dBase)
    {
        this.dBase = dBase;
        for (int i = 0; i < AvatarCar.AvatarCar.MAX_OBSTACULOS_SECCION_NIVEL; i++)
        {
            listaPosicionesObstaculos.Add(Entity.POSICIONATOMARPORCULO);
        }
    }
}
