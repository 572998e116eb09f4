/*
 * One reusable obstacle slot on the track. It preloads every possible obstacle entity (ten
 * ramp-list pieces plus an oil slick, speed arrow, barrel and mine) and parks them all far away.
 * Each placement draws one of them at random from a level's probability table, and Position then
 * moves only that chosen entity. Update runs every frame with the player's car: it switches the
 * chosen entity's visibility and physics by distance, blinks the mine, destroys the car near a
 * dodgeable wall and fades a mini-map icon. The expected order is to pick, set Position, then call
 * Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class cObstaculo
{
    public enum cTipoDificultad
    {
        esquivable,
        facil,
        normal,
        dificil
    }
    /// <summary>
    /// Declaration order must match LoadObstaculosRampa and the obstaculo_1..obstaculo_10 textures,
    /// because a value's integer is used as an index into listaObstaculosRampa,
    /// listaDistanciasSeguridadRampas and listaTexturasHUD.
    /// </summary>
    public enum cTipoObstaculoRampa
    {
        rampaFacil,
        rampaNormal,
        muroSaltableFacil,
        rampaArosFacil,
        rampaDificil,
        muroEsquivableFacil,
        rampaArosDificil,
        rampaCochesDificil,
        autobusNormal,
        autobusDificil
    }
    protected cBase dBase;
    protected cTipoDificultad dificultadActual;
    protected Entity obstaculoActual;
    /// <summary>
    /// Parking spot for unused entities. The constructor gives each slot a distinct X, so the
    /// slots' parked pieces are spread apart.
    /// </summary>
    protected Vector3 posWhenDisabled;
    protected int distanciaSeguridadActual;
    List<cTipoDificultad> listaDificultadesBase = new List<cTipoDificultad>();
    cTipoObstaculoRampa tipoObstaculoRampaActual;
    List<Entity> listaObstaculosRampa = new List<Entity>();
    List<int> listaDistanciasSeguridadRampas = new List<int>();
    Entity manchaDerrape;
    /// <summary>
    /// Static, so it is shared by all slots and filled only by the first slot constructed.
    /// </summary>
    static List<Texture2D> listaTexturasHUD = new List<Texture2D>();
    Entity barrilExplosivo;
    Entity minaExplosiva;
    Entity flechaVelocidad;
    bool esUnaRampa, esUnMuroEsquivable, minaIluminada;
    public bool esUnaMina;
    /// <summary>
    /// The chosen obstacle is visible and has physics only while the car is closer than this.
    /// </summary>
    const int DISTANCIA_PARA_ACTIVAR_OBSTACULOS = 600;
    /// <summary>
    /// Y offset that lifts the flat oil slick and speed arrow slightly above their set position.
    /// </summary>
    const float ALTURA_PLANOS = 0.025f;
    Model modeloMinaExplosiva, modeloMinaExplosivaIluminada;
    cObject2D representacionMapaHUD;
    cTimer temporizadorCambioEntreMinas = new cTimer();

    Vector2 posHUD = Vector2.Zero;

    public cObstaculo(cBase dBase, int index)
    {
        this.dBase = dBase;
        // For example, index 2 parks at X = 99999 + 200 = 100199.
        posWhenDisabled = new Vector3(99999 + index * 100, 0, 0);
        // The entities must be loaded before obstaculoActual takes listaObstaculosRampa[0], before
        // the texture loop reads the ramp count and before DesactivateTotal touches every entity.
        LoadObstaculosRampa();
        LoadObstaculoManchaDerrape();
        LoadFlechaVelocidad();
        LoadObstaculoBarrilExplosivo();
        LoadObstaculoMinaExplosiva();
        obstaculoActual = listaObstaculosRampa[0];
        representacionMapaHUD = new cObject2D(dBase, "invisible", cObject2D.POSICIONATOMARPORCULO2D, 32 * Vector2.One);
        if (listaTexturasHUD.Count <= 0)
        {
            // Loads one texture per ramp entry, numbered from 1, so texture i pairs with ramp enum
            // value i.
            for (int i = 0; i < listaObstaculosRampa.Count; i++)
            {
                listaTexturasHUD.Add(dBase.game.Content.Load<Texture2D>("Textures/obstaculos/obstaculo_" + (i + 1).ToString()));
            }
        }
        DesactivateTotal();
    }
    /// <summary>
    /// Rolls an integer from 0 to 99 against the cumulative probabilities. For example, with
    /// probEsquivable 20, probFacil 30 and probNormal 30, a roll of 15 gives esquivable, 45 gives
    /// facil, 70 gives normal and 85 falls through to dificil, which receives whatever share is
    /// left below 100.
    /// </summary>
    public void ObtenerAleatorioEnBaseAprobabilidadYDificultad(cProbabilidadNivel probabilidadNivel)
    {
        // These flags are reset on every pick, so Update only sees the flags of the current
        // choice.
        esUnaRampa = esUnMuroEsquivable = esUnaMina = false;
        float valor = dBase.random.Next(0, 100);
        if (valor < probabilidadNivel.probEsquivable)
        {
            dificultadActual = cTipoDificultad.esquivable;
        }
        else if (valor < probabilidadNivel.probEsquivable + probabilidadNivel.probFacil)
        {
            dificultadActual = cTipoDificultad.facil;
        }
        else if (valor < probabilidadNivel.probEsquivable + probabilidadNivel.probFacil+probabilidadNivel.probNormal)
        {
            dificultadActual = cTipoDificultad.normal;
        }
        else
        {
            dificultadActual = cTipoDificultad.dificil;
        }
        // A dodgeable pick chooses one of four non-ramp objects at 25% each and returns early.
        // esUnaRampa therefore stays false, and the map icon fades out.
        if (dificultadActual == cTipoDificultad.esquivable)
        {
            valor = dBase.random.Next(0, 100);
            if (valor < 25)
            {
                obstaculoActual = manchaDerrape;
                distanciaSeguridadActual = 20;
                return;
            }
            else if (valor < 50)
            {
                obstaculoActual = barrilExplosivo;
                distanciaSeguridadActual = 20;
                return;
            }
            else if (valor < 75)
            {
                obstaculoActual = flechaVelocidad;
                distanciaSeguridadActual = 20;
                return;
            }
            else
            {
                obstaculoActual = minaExplosiva;
                // The mine gets a larger safety distance, and esUnaMina makes Update blink it.
                distanciaSeguridadActual = 30;
                esUnaMina = true;
                return;
            }
        }
        // Every other difficulty uses a ramp-list piece, and esUnaRampa allows its mini-map icon
        // to show.
        esUnaRampa = true;
        switch (dificultadActual)
        {
            case cTipoDificultad.facil:
                valor = dBase.random.Next(0, 100);
                if (valor < 25)
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.rampaFacil;
                }
                else if (valor < 50)
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.rampaNormal;
                }
                else if (valor < 75)
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.muroSaltableFacil;

                }
                else
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.rampaArosFacil;

                }
                break;
            case cTipoDificultad.normal:
                // Next(0, 75) yields 0 to 74, so the three bands of 25 are equal thirds.
                valor = dBase.random.Next(0, 75);
                if (valor < 25)
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.rampaDificil;
                }
                else if (valor < 50)
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.muroEsquivableFacil;
                    // This flag makes Update destroy a car that comes within 9 units, and it keeps
                    // the map icon hidden.
                    esUnMuroEsquivable = true;
                }
                else
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.rampaArosDificil;
                }
                break;
            case cTipoDificultad.dificil:
                valor = dBase.random.Next(0, 75);
                if (valor < 25)
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.rampaCochesDificil;
                }
                else if (valor < 50)
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.autobusNormal;
                }
                else
                {
                    tipoObstaculoRampaActual = cTipoObstaculoRampa.autobusDificil;
                }
                break;
        }
        // The enum value indexes the parallel lists filled by LoadObstaculoRampa; for example,
        // autobusDificil (9) takes safety distance 150.
        obstaculoActual = listaObstaculosRampa[(int)tipoObstaculoRampaActual];
        distanciaSeguridadActual = listaDistanciasSeguridadRampas[(int)tipoObstaculoRampaActual];
    }
    /// <summary>
    /// Parks everything invisibly. Ramp i goes 100·i units below the parking spot, so ramp pieces
    /// do not overlap, and ramps also lose physics. The four small objects share the parking spot
    /// and only get their fade and position reset.
    /// </summary>
    public void DesactivateTotal()
    {
        for (int i = 0; i < listaObstaculosRampa.Count; i++)
        {
            listaObstaculosRampa[i].Position = posWhenDisabled + new Vector3(0, -i * 100, 0);
            listaObstaculosRampa[i].Fading = 0.0f;
            listaObstaculosRampa[i].DesactivarFisica();
        }
        manchaDerrape.Fading = 0.0f;
        manchaDerrape.Position = posWhenDisabled;
        flechaVelocidad.Fading = 0.0f;
        flechaVelocidad.Position = posWhenDisabled;
        barrilExplosivo.Fading = 0.0f;
        barrilExplosivo.Position = posWhenDisabled;
        minaExplosiva.Fading = 0.0f;
        minaExplosiva.Position = posWhenDisabled;
    }
    public int DistanciaSeguridad
    {
        get { return distanciaSeguridadActual; }
    }
    /// <summary>
    /// Activate and Desactivate act only on the currently chosen entity, so earlier choices keep
    /// their state.
    /// </summary>
    public void Activate()
    {
        obstaculoActual.Fading = 1;
        obstaculoActual.ActivarFisica();
    }
    public void Desactivate()
    {
        obstaculoActual.Fading = 0;
        obstaculoActual.DesactivarFisica();
    }
    public Vector3 Position
    {
        // Position reads and writes only the current choice, so it must be set after
        // ObtenerAleatorioEnBaseAprobabilidadYDificultad.
        get { return obstaculoActual.Position; }
        set { obstaculoActual.Position = value; }
    }
    private void LoadObstaculoManchaDerrape()
    {
        manchaDerrape = new Entity(dBase, Entity.cTipoEscena.te_simple,  Entity.cTipoFisica.f_noFisica, "Otros/manchaAceite_1", cTipoRender.normalAlpha);
        manchaDerrape.Position = posWhenDisabled;
        manchaDerrape.positionOffset = new Vector3(0, ALTURA_PLANOS, 0);
        dBase.listaManchasTerreno.Add(manchaDerrape);
    }
    private void LoadFlechaVelocidad()
    {
        flechaVelocidad = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Otros/flechaVelocidad_1", cTipoRender.normalAlpha);
        flechaVelocidad.Scale = new Vector3(1f, 1f, 0.5f);
        flechaVelocidad.Position = posWhenDisabled;
        flechaVelocidad.positionOffset = new Vector3(0, ALTURA_PLANOS, 0);
        dBase.listaFlechasVelocidad.Add(flechaVelocidad);
    }
    private void LoadObstaculoBarrilExplosivo()
    {
        barrilExplosivo = new Entity(dBase, Entity.cTipoEscena.te_simple,  Entity.cTipoFisica.f_noFisica, "Otros/barrilesEstaticos_a", cTipoRender.shadows);
        barrilExplosivo.Position = posWhenDisabled;
        dBase.listaBarrilesExplosivos.Add(barrilExplosivo);
    }
    private void LoadObstaculoMinaExplosiva()
    {
        minaExplosiva = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Otros/mina_a", cTipoRender.shadows);
        minaExplosiva.Position = posWhenDisabled;
        dBase.listaMinasExplosivas.Add(minaExplosiva);
        // Keeps the plain model so Update can swap back and forth between it and the lit variant.
        modeloMinaExplosiva = minaExplosiva.Model;
        modeloMinaExplosivaIluminada = dBase.game.Content.Load<Model>("Mesh/Otros/minaIluminada_a");
    }
    private void LoadObstaculosRampa()
    {
        LoadObstaculoRampa("rampaFacil", 35, cTipoDificultad.facil, 0);
        LoadObstaculoRampa("rampaNormal", 35, cTipoDificultad.facil, 0);
        LoadObstaculoRampa("muroSaltableFacil", 35, cTipoDificultad.facil, 0);
        LoadObstaculoRampa("rampaArosFacil", 35, cTipoDificultad.facil, 1);
        LoadObstaculoRampa("rampaDificil", 100, cTipoDificultad.normal, 0);
        LoadObstaculoRampa("muroEsquivableFacil", 35, cTipoDificultad.normal, 0);
        LoadObstaculoRampa("rampaArosDificil", 100, cTipoDificultad.normal, 1);
        LoadObstaculoRampa("rampaCochesDificil", 100, cTipoDificultad.dificil, 2);
        LoadObstaculoRampa("autobusNormal", 100, cTipoDificultad.dificil, 2);
        LoadObstaculoRampa("autobusDificil", 150, cTipoDificultad.dificil, 2);
    }
    private void LoadObstaculoRampa(string name, int distanciaSeguridad, cTipoDificultad dificultad, int c)
    {
        // Entries are appended in call order, so each list index equals its enum value. The safety
        // distance and base difficulty go into parallel lists at that same index.
        listaObstaculosRampa.Add(new Entity(dBase, Entity.cTipoEscena.te_simple,  Entity.cTipoFisica.f_fisicaDeMallaExtra, "Obstaculos/" + name, cTipoRender.shadows));
        listaObstaculosRampa[listaObstaculosRampa.Count - 1].AutoLocalWorld = false;
        listaDistanciasSeguridadRampas.Add(distanciaSeguridad);
        listaDificultadesBase.Add(dificultad);
    }
    public void DrawRepresentacionMapaHUD(SpriteBatch spriteBatch)
    {
        representacionMapaHUD.Draw(spriteBatch);
    }
    public float DistanciaRespectoACoche(cCoche cocheActual)
    {
        return Vector3.Distance(cocheActual.Position, Position);
    }
    public void Update(GameTime gameTime, cCoche cocheActual)
    {
        // Sets modoNormalForzado when the obstacle is farther along Z than the car and its X
        // exceeds the car's by less than 50.
        if (((Position.X - cocheActual.Position.X) < 50) && (Position.Z > cocheActual.Position.Z))
        {
            obstaculoActual.modoNormalForzado = true;
        }
        // This test runs every frame: within 600 units the obstacle is shown with physics on, and
        // beyond that it is hidden with physics off.
        if ((Vector3.Distance(cocheActual.Position, Position) < DISTANCIA_PARA_ACTIVAR_OBSTACULOS))
        {
            Activate();
            // When the timer reaches zero, it is reset to 0.5 and the mine swaps models, so it
            // alternates each time the timer runs out.
            if (esUnaMina && temporizadorCambioEntreMinas.GetZero())
            {
                temporizadorCambioEntreMinas.ActualTime = 0.5f;
                if (minaIluminada)
                {
                    minaExplosiva.Model = modeloMinaExplosiva;
                    minaIluminada = false;
                }
                else
                {
                    minaExplosiva.Model = modeloMinaExplosivaIluminada;
                    minaIluminada = true;
                }
            }
            temporizadorCambioEntreMinas.Update(gameTime);
            if (esUnMuroEsquivable && (Vector3.Distance(cocheActual.Position, Position) < 9)){
                // The vector passed is 75% of the car's X velocity reversed, plus 25 upward. A car
                // with X velocity 20 gets (-15, 25, 0).
                cocheActual.Destruir(new Vector3(-0.75f*cocheActual.Velocidad.X,25,0));
            }
        }
        else
        {
            Desactivate();
        }
        // X is 650 plus the obstacle's X offset from the car. In Y, 40·(Z/40) equals Z, giving
        // -550 - Z; for example, Z = 100 gives -650, which cObject2D draws lower on screen.
        posHUD.X = 650 + (Position.X - cocheActual.Position.X);
        posHUD.Y = -550 - 40 * (Position.Z / 40f);        
        // The icon fades out when the obstacle maps left of 650, is not a ramp, or is a dodgeable
        // wall. Otherwise it shows the ramp's texture and fades in. The fade changes by elapsed
        // milliseconds over 1000, so a full fade takes about one second.
        if ((posHUD.X < 650) || !esUnaRampa || esUnMuroEsquivable)
        {
            representacionMapaHUD.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
        }
        else
        {
            representacionMapaHUD.Texture = listaTexturasHUD[(int)tipoObstaculoRampaActual];
            representacionMapaHUD.IncrementarFading(gameTime.ElapsedGameTime.Milliseconds);
        }
        representacionMapaHUD.Position = posHUD;
    }
}
