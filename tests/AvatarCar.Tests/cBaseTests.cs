/*
 * Tests the game's base object with xUnit facts that run on a real graphics device. Each fact
 * builds a fresh cBase around a new Game and loads content only if it needs it. It then drives the
 * race clock, hazard checks, screen splashes, sounds, entity drawing or splines one frame at a
 * time with a fixed GameTime. Splash counts are read by reflection from the splash manager's
 * private list, so they depend on that field's name. The only state the facts share is the
 * read-only frame.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

public class cBaseTests
{
    /// <summary>
    /// 166667 ticks of 100 ns are about 16.67 ms, so 60 updates advance both elapsed and total time
    /// by about one second, and the tests count frames on that basis.
    /// </summary>
    static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667), TimeSpan.Zero, TimeSpan.FromTicks(166667));

    static cBase NuevaBase(bool conContenido)
    {
        Game game = new Game();
        GraphicsDeviceManager graphics = new GraphicsDeviceManager(game);
        ((IGraphicsDeviceManager)graphics).CreateDevice();
        cBase dBase = new cBase(game);
        // Clock-only tests skip content loading, while the hazard, sound and drawing tests need
        // the loaded assets.
        if (conContenido)
            dBase.LoadContent();
        return dBase;
    }

    static Entity NuevoObstaculo(cBase dBase, string malla, Vector3 posicion)
    {
        Entity obstaculo = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, malla, cTipoRender.shadows);
        obstaculo.Position = posicion;
        return obstaculo;
    }

    static int ManchasVisibles(cBase dBase)
    {
        // The private list is looked up by name, so if the field is renamed GetField returns null
        // and GetValue below throws.
        FieldInfo campo = typeof(cManejadorManchasPantalla).GetField("listaManchasPantalla", BindingFlags.NonPublic | BindingFlags.Instance);
        List<cObject2D> manchas = (List<cObject2D>)campo.GetValue(dBase.manejadorManchasPantalla);
        // A splash counts as visible only while its Fading is above zero.
        return manchas.FindAll(m => m.Fading > 0).Count;
    }

    [Fact]
    public void RaceClockCapsTheBonusAndRunsDownToZero()
    {
        cBase dBase = NuevaBase(false);
        dBase.tiempoMaximoActualTemporizadorParaAcabarCircuito = 40;

        dBase.SetTiempoParaAcabarElCircuito(10);
        // 10 plus 50 would give 60, but the result is capped at the maximum of 40 set above.
        dBase.IncrementarTiempoParaAcabarElCircuito(50);
        Assert.Equal(40, dBase.GetTiempoParaAcabarCircuitoEnEntero());

        // 39 × 60 frames are about 39 s, which leaves roughly one second; the 61 frames after that
        // go one frame past 40 s, so the clock must then read exactly zero.
        for (int i = 0; i < 39 * 60; i++)
            dBase.UpdateTemporizadorParaAcabarCircuito(frame);
        Assert.False(dBase.GetTiempoParaAcabarCircuitoAZero());
        for (int i = 0; i < 61; i++)
            dBase.UpdateTemporizadorParaAcabarCircuito(frame);
        Assert.True(dBase.GetTiempoParaAcabarCircuitoAZero());
        Assert.Equal(0, dBase.GetTiempoParaAcabarCircuitoEnEntero());
    }

    [Fact]
    public void BarrelSplashesTheScreenOnceAndMineDestroysTheCar()
    {
        cBase dBase = NuevaBase(true);
        cCoche coche = new cCoche(dBase);

        // The barrel is placed 5 units along X from the car so that the update's proximity check
        // fires.
        Entity barril = NuevoObstaculo(dBase, "Otros/barrilesEstaticos_a", coche.Position + new Vector3(5, 0, 0));
        dBase.listaBarrilesExplosivos.Add(barril);
        dBase.Update(frame, coche);
        Assert.Equal(13, ManchasVisibles(dBase));

        // Still by the same barrel: no second splash
        dBase.manejadorManchasPantalla.Disable();
        dBase.Update(frame, coche);
        Assert.Equal(0, ManchasVisibles(dBase));
        Assert.False(coche.destruido);

        // Lives start from a known 3, so the mine's cost shows up as exactly one life lost.
        dBase.numLives = 3;
        Entity mina = NuevoObstaculo(dBase, "Otros/mina_a", coche.Position + new Vector3(0, 0, 5));
        dBase.listaMinasExplosivas.Add(mina);
        dBase.Update(frame, coche);
        Assert.True(coche.destruido);
        Assert.Equal(2, dBase.numLives);
    }

    [Fact]
    public void SplatsFallOffAndFadeAtTheSlowestSpeed()
    {
        cBase dBase = NuevaBase(true);
        cCoche coche = new cCoche(dBase);
        // Seed 14 draws the slowest fall, 5: 0.8 a frame of 16 ms, to below -450, then the fade
        dBase.random = new Random(14);
        dBase.manejadorManchasPantalla.ActivarManchasEnPantalla();
        for (int i = 0; i < 3000; i++)
            dBase.manejadorManchasPantalla.Update(frame, coche);
        Assert.Equal(0, ManchasVisibles(dBase));
    }

    [Fact]
    public void PausedSoundPlaysOnWhenPlayedAgain()
    {
        cSound sonido = new cSound(NuevaBase(true), "sonido_salto");
        sonido.Play();
        sonido.Pause();
        sonido.Play();
        Assert.False(sonido.IsPaused());
        Assert.True(sonido.IsPlaying());
    }

    [Fact]
    public void EntityIsDrawnScaledAtItsPlaceAlsoInStereoAndKeepsItsEffects()
    {
        cBase dBase = NuevaBase(true);
        Entity entidad = NuevoObstaculo(dBase, "Otros/mina_a", new Vector3(10, 0, 0));
        entidad.Scale = 2 * Vector3.One;
        entidad.Draw(null, Matrix.Identity, Matrix.Identity, Vector3.Zero, Matrix.Identity, null, "", true, null, true);
        // Scaling by 2 must leave the translation of the local world matrix at the entity's
        // position.
        Assert.Equal(new Vector3(10, 0, 0), entidad.LocalWorld.Translation);

        // Stereo drawing swaps in the StereoMode effect, and the later Draw must still run without
        // throwing.
        entidad.DrawStereo(dBase.game.Content.Load<Effect>("Effects/StereoMode"), null, null);
        Assert.Equal(new Vector3(10, 0, 0), entidad.LocalWorld.Translation);
        // Drawn again with its own (basic) effects
        entidad.Draw(null, Matrix.Identity, Matrix.Identity, Vector3.Zero, Matrix.Identity, null, "", true, null, true);
    }

    [Fact]
    public void PopUpScaleSplineReachesItsEnd()
    {
        // The pop-ups' scale curve: 1 -> 450 -> 300 walked at 6 segments a second ends in 1/3 s
        cSpline spline = new cSpline();
        spline.AddPoint2D(Vector2.One, false);
        spline.AddPoint2D(450 * Vector2.One, false);
        spline.AddPoint2D(300 * Vector2.One, true);

        // 19 frames are about 0.317 s, just short of 1/3 s, so the 20th frame is the first to end
        // the curve on its last point.
        for (int i = 0; i < 19; i++)
            spline.UpdateUntilEnd(6.0f, frame);
        Assert.False(spline.EndState);
        spline.UpdateUntilEnd(6.0f, frame);
        Assert.True(spline.EndState);
        Assert.Equal(300 * Vector2.One, spline.GetActualPoint2D());
    }
}
