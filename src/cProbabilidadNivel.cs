/*
 * Holds the per-track odds, as whole percentages, of the four obstacle kinds: dodgeable, easy,
 * normal and hard.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Math;
using JigLibX.Vehicles;

public class cProbabilidadNivel
{
    /// <summary>
    /// Each default is 25, so an object that keeps all four defaults sums to 100.
    /// </summary>
    public int probEsquivable = 25;
    public int probFacil = 25;
    public int probNormal = 25;
    public int probDificil = 25;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="indexPista">índice al que corresponden las probabilidades</param>
    /// <param name="probEsquivable">probabilidad que salga un objeto esquivable</param>
    /// <param name="probFacil">probabilidad que salga un objeto facil</param>
    /// <param name="probNormal">probabilidad que salga un objeto normal</param>
    /// <param name="probDificil">probabilidad que salga un objeto dificil</param>
    public cProbabilidadNivel(
        int indexPista,
        int probEsquivable,
        int probFacil,
        int probNormal,
        int probDificil
        )
    {
        this.probEsquivable = probEsquivable;
        this.probFacil = probFacil;
        this.probNormal = probNormal;
        this.probDificil = probDificil;

        // The four odds must add up to exactly 100, or the constructor throws. For example, 40, 30,
        // 20, 10 passes, but 30, 30, 30, 30 (total 120) throws.
        if ((this.probEsquivable + this.probFacil + this.probNormal + this.probDificil)!=100)
            throw new System.ArgumentException("The four odds of track " + indexPista + " must add up to 100");
    }

}
