/*
 * Runs one player vehicle in a side-scrolling race: it builds thirteen selectable body meshes and
 * four wheel meshes around a single JigLibX car object, reads gamepad and keyboard input each
 * frame, and overrides the chassis velocity to apply acceleration, turbo, jumps, lateral shifts,
 * terrain stains and speed arrows. Update handles input, driving, destruction, respawn, position
 * limits, particles and sounds, and UpdateCarWorld rebuilds the chassis orientation and checks for
 * upside-down landings and airborne 360s. Both share the fields velocidadActual, destruido, the
 * rot* angles, the quadrant flags and posicionTerreno, which is filled by a downward terrain ray
 * early in Update. The constructor ends by parking the car out of the way and inactive, so
 * ActivarCoche, Reset and Activate must run before Update drives anything.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;
using AvatarAnimationCustom;
using Particle3DSample;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

using AvatarCar.PhysicObjects;

/// <summary>
/// Holds every piece of per-car state: tuning values, input flags, timers, particle systems, sounds
/// and the stunt-counting flags, all driven by Update and UpdateCarWorld.
/// </summary>
public class cCoche
{
    /// <summary>
    /// The declaration order is also the index into listaEntidadesCar, which the constructor fills
    /// model by model. So a_50cc=0 maps to coche_1/A, a_150cc=2 maps to coche_1/C, b_50cc=3 maps to
    /// coche_2/A, and e_250cc=12 maps to coche_5/A. Reordering members would show the wrong mesh
    /// and break the index ranges in ActivarCoche.
    /// </summary>
    public enum cTipoCar
    {
        a_50cc,  a_100cc, a_150cc,
        b_50cc,  b_100cc, b_150cc,
        c_50cc,  c_100cc, c_150cc,
        d_50cc,  d_100cc, d_150cc,
        e_250cc,
    };

    /// <summary>
    /// Pi as a float literal, used by the degree and radian conversions, the upside-down landing
    /// test and ArcTanAngle.
    /// </summary>
    const float FPI = 3.1415926535897932384626433832795f;

    /// <summary>
    /// When the physics body's X speed is below this value, GestionarVelocidad advances the stuck
    /// timer. Once that timer reports zero, Update destroys the car.
    /// </summary>
    const float LIMITE_VELOCIDAD_ANTES_DE_EXPLOTAR = 15.0f;
    /// <summary>
    /// Serves three purposes: the X speed cap while on a terrain stain, the minimum X speed before
    /// lateral shifting is allowed, and an amount subtracted from the lateral speed of most models
    /// in ActivarCoche.
    /// </summary>
    const float VELOCIDAD_SUPER_MINIMA = 20.0f;
    /// <summary>
    /// Loaded into temporizadorForzarVELOCIDAD_SUPER_MINIMA for as long as the stain timer is
    /// running.
    /// </summary>
    const float TIEMPO_EN_VELOCIDAD_SUPER_MINIMA = 0.0f;

    /// <summary>
    /// Height of the car above the terrain hit point, refreshed by
    /// ProtegerCocheParaQueNoAtravieseElTerreno. It feeds the highest-jump record, and any value
    /// above 9 arms the landing thump sound.
    /// </summary>
    float ultimoSaltoRealizado = 0.0f;
    float distanciaEntreCocheYTerreno;
    /// <summary>
    /// Outputs of the terrain segment test. posicionTerreno is the floor used by
    /// LimitarPosicionDelCoche and by the crash check in UpdateCarWorld.
    /// </summary>
    CollisionSkin skinTerreno;
    Vector3 posicionTerreno;
    Vector3 normalTerreno;
    cTipoCar tipoCar;
    cBase dBase;
    bool active = false;
    /// <summary>
    /// Tuning values that ActivarCoche overwrites for each model. The initializers here only hold
    /// until the first activation.
    /// </summary>
    float multiplicadorAceleracion = 1.0f;
    float fuerzaSalto = 13.0f;
    float velocidadMaximaConTurbo = 150.0f;
    float velocidadMinimaEnNormal = 60.0f;
    float velocidadMinimaFrenando = 30.0f;
    float velocidadDesplazamientoLateral = 36.0f;
    float velocidadIncrementoBarraDeCarga = 1.0f;
    float velocidadRotacionCoche = 0.5f;
    /// <summary>
    /// Wheel meshes drawn on top of the physics wheels. They are hidden while the car is destroyed
    /// and for the rocket model.
    /// </summary>
    Entity carRueda1, carRueda2, carRueda3, carRueda4;
    /// <summary>
    /// Cleared only for e_250cc. When false, the wheel meshes are hidden, rocket exhaust replaces
    /// wheel smoke, and no wheel debris is thrown when the car is destroyed.
    /// </summary>
    bool cocheConRuedas = true;
    /// <summary>
    /// Set by Reset(true). While it is set, LimitarPosicionDelCoche pins the car at (0, 0.5, 0),
    /// GestionarVelocidad zeroes the velocity, and turbo cannot start. Only the EnLineaDeSalida
    /// setter clears it.
    /// </summary>
    bool cocheEnLineaDeSalida = true;
    /// <summary>
    /// The one physics car shared by all thirteen models. Switching models only moves its wheels
    /// and swaps which mesh is shown.
    /// </summary>
    CarObject carObject;
    /// <summary>
    /// Height offset handed to the avatar each draw. Each PasarA* layout sets its own value.
    /// </summary>
    float offsetAvatarEnCoche;

    /// <summary>
    /// Extra Euler angles mixed into the chassis orientation by UpdateCarWorld. rotY is set to 2π
    /// by a stain and then decays to zero, which gives a spin. rotZ accumulates from the stick
    /// while airborne. rotZ and rotX are zeroed whenever the car is on the ground.
    /// </summary>
    float rotZ, rotX, rotY;
    /// <summary>
    /// A yaw tilt of ±π/16 shown during a lateral shift. It is reset to zero on every grounded
    /// frame.
    /// </summary>
    float rotYExtra = 0.0f;

    /// <summary>
    /// Turbo bar, kept between 0 and 100. Manual turbo drains it, and it recharges after a delay.
    /// </summary>
    public float nivelTurboActual = 100.0f;
    bool turboActivado;
    /// <summary>
    /// Set only through Destruir and cleared by Reset. Every Destruir call is ignored while it is
    /// true, so a life is lost once per destruction.
    /// </summary>
    public bool destruido = false;    
    /// <summary>
    /// Set in UpdateCarWorld only when an upside-down landing destroys the car.
    /// GestionarCocheDestruido consumes it once to throw the wheels.
    /// </summary>
    bool activarDestruccionCoche  = false;  
    /// <summary>
    /// Holds recharging off for 2.0 after each frame of manual turbo.
    /// </summary>
    cTimer temporizadorEsperaAntesDeCargarTurbo = new cTimer(); 
    /// <summary>
    /// Working copy of the chassis velocity. Z is cleared, then the lateral shift, jump, stain cap
    /// and speed floors are applied, and GestionarVelocidad writes it back.
    /// </summary>
    Vector3 velocidadActual = Vector3.Zero;
    Vector3 velocidadAnterior;

    bool estamosEnUnaMancha = false;
    /// <summary>
    /// Angular velocity clamped to ±limiteAngular on each axis, then written back to the chassis.
    /// </summary>
    Vector3 angularVActual = new Vector3();
    Vector3 carDirection = Vector3.Zero;
    List<Entity> listaEntidadesCar = new List<Entity>();
    /// <summary>
    /// A JigLibX segment defined by an origin and a delta. Each frame the origin is moved to 1000
    /// above the car, so the segment spans from there to 9000 below it.
    /// </summary>
    Segment rayoParaDetectarTerreno = new Segment(Vector3.Up * 1000, Vector3.Down * 10000);
    /// <summary>
    /// Limits the terrain segment test to skins named "terreno".
    /// </summary>
    ImmovableSkinPredicate predicadoParaDetectarTerreno = new ImmovableSkinPredicate();
    int numRays = 1;
    /// <summary>
    /// Respawn is only allowed once this timer reports zero. Reset loads it with 0.5.
    /// </summary>
    cTimer temporizadorAntesDeVolverARestaurar = new cTimer();
    /// <summary>
    /// Runs for 1.5 after a stain is hit. While it is nonzero, the car counts as on a stain and no
    /// new spin can start.
    /// </summary>
    cTimer temporizadorPorManchaTerrenoPisada = new cTimer();
    cTimer temporizadorForzarVELOCIDAD_SUPER_MINIMA = new cTimer();

    /// <summary>
    /// Maximum magnitude, in radians per second, for each axis of the chassis angular velocity.
    /// </summary>
    float limiteAngular = 2.0f;

    //********************************
    Matrix actualOrient;
    /// <summary>
    /// Scale, rotation and translation parts that Decompose extracts from the chassis orientation
    /// in UpdateCarWorld.
    /// </summary>
    Vector3 s;
    Quaternion r;
    Vector3 t;
    /// <summary>
    /// Last Euler angles computed in UpdateCarWorld.
    /// </summary>
    Vector3 rotVector3Anterior;

    //********************************
    //Controles
    bool accionAcelerar;
    /// <summary>
    /// Action flags that GestionarAccionesJugadorOIA clears and recomputes on every active frame
    /// from the current input.
    /// </summary>
    bool accionTurboManual;
    bool accionMovimientoLateralIzquierda;
    bool accionMovimientoLateralDerecha;
    bool accionSaltar;
    bool accionFrenar;
    bool accionRestaurar;
    bool accionPirueta1;
    bool accionPirueta2;
    bool accionPirueta3;
    bool accionPirueta4;
    bool accionPiruetaRapida1;
    bool accionPiruetaRapida2;
    /// <summary>
    /// Negated stick value that drives rotZ while airborne. The stick axis it reads depends on
    /// difficulty.
    /// </summary>
    float actualZMovement;
    /// <summary>
    /// Reloaded to 2.0 on every frame while the car is intact and advanced only while it is
    /// destroyed. Its zero state becomes accionRestaurar, so respawn happens automatically once the
    /// timer runs out after a destruction.
    /// </summary>
    cTimer temporizadorParaRestauracionAutomatica = new cTimer();

    /// <summary>
    /// Reload value for the stuck timer. The car's X speed must stay below the explode limit for
    /// this long before Destruir is called.
    /// </summary>
    float tiempoParaDetectarQueNoPuedeAvanzar = 0.2f;
    cTimer temporizadorParaDetectarQueNoPuedeAvanzar = new cTimer();
    /// <summary>
    /// Set to 1.3 near a speed arrow. While it is nonzero, turbo runs without draining the bar and
    /// manual turbo input is ignored.
    /// </summary>
    cTimer temporizadorAccionTurboPorFlecha = new cTimer();

    //********************************
    //Particulas
    HumoCocheTurbo humoCocheTurboManual;
    /// <summary>
    /// Separate smoke systems for manual turbo, arrow turbo, the destroyed car and the rocket
    /// exhaust, all registered in dBase.particleList.
    /// </summary>
    HumoCocheTurbo humoCocheTurboPorFlecha;
    HumoCocheDestruido humoCocheDestruido;
    HumoCohete humoCohete;

    /// <summary>
    /// Per-wheel radii set by the PasarA* layouts. The debris wheels are sized in the constructor,
    /// when these are still 1.0, so each debris wheel is scaled to 2 units.
    /// </summary>
    float wheelRadius1 = 1.0f;
    float wheelRadius2 = 1.0f;
    float wheelRadius3 = 1.0f;
    float wheelRadius4 = 1.0f;

    /// <summary>
    /// Five wheel-smoke color sets. Only the one at dBase.indiceDeHumoDeRuedas is fed and enabled.
    /// </summary>
    List<HumoRuedasCoche> listaHumoRuedasCoche = new List<HumoRuedasCoche>();

    //********************************
    //Avatar conduciendo
    cAvatarConduciendo avatarConduciendo;

    //********************************
    //Efecto de rodar en supercarretera
    List<Destruible> listaRuedasDestruibles = new List<Destruible>();
    /// <summary>
    /// Roll quadrants visited since the last clear. A 360 counts when all four are set. Update
    /// clears them every 1.0 of the 360 timer, so a full roll has to fit inside that window.
    /// </summary>
    bool haEstadoEnCuadrante1 = false;
    bool haEstadoEnCuadrante2 = false;
    bool haEstadoEnCuadrante3 = false;
    bool haEstadoEnCuadrante4 = false;
    cTimer temporizadorParaPoderCompletar360 = new cTimer();
    /// <summary>
    /// Number of full rolls in the current airborne stretch. It picks the x1 to x5 onomatopoeia and
    /// is reset on landing.
    /// </summary>
    int numero360EnElAireEstaVez = 0;

    //********************************
    //Soridos del coche:
    bool hayQueReproducirGolpeDeCocheContraSuelo = false;
    /// <summary>
    /// Armed when the last jump height exceeds 9. It plays the impact sound on the first intact
    /// grounded frame and then clears.
    /// </summary>
    cSound sonidoMotorParado;
    cSound sonidoMotorMovimiento;
    cSound sonidoMotorTurbo;
    cSound sonidoMotorTurboSecundario;
    cSound sonidoSalto;
    cSound sonidoManchaDerrape;
    cSound sonidoGolpeCocheContraTerreno;

    //********************************
    public cCoche(cBase dBase)
    {
        // Construction order matters: the mesh entities come first, then the physics car, which
        // the PasarA* layouts and DesactivateTotal use, then particles, debris and sounds, and
        // finally DesactivateTotal parks the car.
        this.dBase = dBase;

        //Cargamos mesh:
        LoadCarEntity("coche_1/A/coche");
        // Load order must match cTipoCar order, because ActivarCoche and UpdateCarWorld index this
        // list with (int)tipoCar.
        LoadCarEntity("coche_1/B/coche");
        LoadCarEntity("coche_1/C/coche");
        LoadCarEntity("coche_2/A/coche");
        LoadCarEntity("coche_2/B/coche");
        LoadCarEntity("coche_2/C/coche");
        LoadCarEntity("coche_3/A/coche");
        LoadCarEntity("coche_3/B/coche");
        LoadCarEntity("coche_3/C/coche");
        LoadCarEntity("coche_4/A/coche");
        LoadCarEntity("coche_4/B/coche");
        LoadCarEntity("coche_4/C/coche");
        LoadCarEntity("coche_5/A/coche");

        string modeloRueda = "Otros/wheel";
        // AutoLocalWorld is off because UpdateCarWorld copies each wheel's world matrix from
        // carObject.worldRueda1 to worldRueda4 by hand.
        carRueda1 = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, modeloRueda, cTipoRender.shadows); carRueda1.AutoLocalWorld = false;
        carRueda2 = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, modeloRueda, cTipoRender.shadows); carRueda2.AutoLocalWorld = false;
        carRueda3 = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, modeloRueda, cTipoRender.shadows); carRueda3.AutoLocalWorld = false;
        carRueda4 = new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, modeloRueda, cTipoRender.shadows); carRueda4.AutoLocalWorld = false;
        
        //Cargamos Car:
        LoadCar();
        // Freezing is disabled so the chassis stays simulated even when it comes to rest, for
        // example on the start line.
        carObject.Car.EnableCar();
        carObject.Car.Chassis.Body.AllowFreezing = false;
        dBase.game.Components.Add(carObject);

        avatarConduciendo = new cAvatarConduciendo(dBase);

        //Inicializamos humo entre las ruedas
        listaHumoRuedasCoche.Add(new HumoRuedasCoche(dBase, Color.Yellow, Color.Orange, 0.5f));
        // Five color variants. The loop below uses the literal 5, so adding a variant here also
        // requires changing that count.
        listaHumoRuedasCoche.Add(new HumoRuedasCoche(dBase, Color.White, Color.WhiteSmoke, 0.2f));
        listaHumoRuedasCoche.Add(new HumoRuedasCoche(dBase, Color.Brown, Color.Green, 0.5f));
        listaHumoRuedasCoche.Add(new HumoRuedasCoche(dBase, Color.White, Color.Gray, 0.5f));
        listaHumoRuedasCoche.Add(new HumoRuedasCoche(dBase, Color.White, Color.White, 0.5f));
        for (int i = 0; i < 5; i++)
        {
            listaHumoRuedasCoche[i].Initialize();
            dBase.particleList.Add(listaHumoRuedasCoche[i]);
        }

        humoCocheTurboManual = new HumoCocheTurbo(dBase, true);
        humoCocheTurboManual.Initialize();
        dBase.particleList.Add(humoCocheTurboManual);

        humoCocheTurboPorFlecha = new HumoCocheTurbo(dBase, false);
        humoCocheTurboPorFlecha.Initialize();
        dBase.particleList.Add(humoCocheTurboPorFlecha);

        humoCocheDestruido = new HumoCocheDestruido(dBase);
        humoCocheDestruido.Initialize();
        dBase.particleList.Add(humoCocheDestruido);

        humoCohete = new HumoCohete(dBase);
        humoCohete.Initialize();
        dBase.particleList.Add(humoCohete);

        //Ruedas destruibles:
        listaRuedasDestruibles.Add(new Destruible(dBase, modeloRueda, 2.0f * wheelRadius1 * Vector3.One));
        // Debris wheels are created now but stay disabled and parked until GestionarCocheDestruido
        // enables them.
        listaRuedasDestruibles.Add(new Destruible(dBase, modeloRueda, 2.0f * wheelRadius2 * Vector3.One));
        listaRuedasDestruibles.Add(new Destruible(dBase, modeloRueda, 2.0f * wheelRadius3 * Vector3.One));
        listaRuedasDestruibles.Add(new Destruible(dBase, modeloRueda, 2.0f * wheelRadius4 * Vector3.One));

        // Starting value that matches the per-frame reload in Update, so no automatic respawn is
        // pending.
        temporizadorParaRestauracionAutomatica.ActualTime = 2.0f;

        temporizadorParaDetectarQueNoPuedeAvanzar.ActualTime = tiempoParaDetectarQueNoPuedeAvanzar;

        sonidoMotorParado = new cSound(dBase, "sonidoMotorParado");
        sonidoMotorMovimiento = new cSound(dBase, "sonidoMotorMovimiento");
        sonidoMotorTurbo = new cSound(dBase, "sonidoMotorTurbo");
        sonidoMotorTurboSecundario  = new cSound(dBase, "sonidoMotorTurbo_secundario");
        sonidoSalto = new cSound(dBase, "sonidoSalto");
        sonidoManchaDerrape = new cSound(dBase, "sonidoManchaDerrape");
        sonidoGolpeCocheContraTerreno = new cSound(dBase, "golpeCocheContraTerreno");

        // Leaves the car parked at (-100000, -10000, 0), inactive and with all particles off until
        // the game activates it.
        DesactivateTotal();
    }

    /// <summary>
    /// Appends a mesh from under "Coches/" and turns off its automatic world update on the newly
    /// added last element, since UpdateCarWorld sets LocalWorld directly.
    /// </summary>
    void LoadCarEntity(string name)
    {
        listaEntidadesCar.Add(new Entity(dBase, Entity.cTipoEscena.te_simple, Entity.cTipoFisica.f_noFisica, "Coches/"+name, cTipoRender.shadows));
        listaEntidadesCar[listaEntidadesCar.Count - 1].AutoLocalWorld = false;
    }

    /// <summary>
    /// Destroys the car once: it triggers controller vibration for 0.5, adds velocidadAnadida to
    /// the chassis velocity, sets destruido, costs one life and shows a crash or bam word at 50/50.
    /// Update calls it with Vector3.Zero when the car is stuck, and UpdateCarWorld calls it for
    /// upside-down landings. Further calls do nothing until Reset clears destruido.
    /// </summary>
    public void Destruir(Vector3 velocidadAnadida)
    {
        if (!destruido)
        {
            dBase.temporizadorVibracionMando.ActualTime = 0.5f;
            
            carObject.Car.Chassis.Body.Velocity += velocidadAnadida;

            destruido = true;

            // There is no lower bound here. Update only respawns while numLives is at least 1.
            dBase.numLives--;

            if (dBase.random.Next(0, 100) < 50)
                dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_crash);
            else
                dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_bam);
        }
    }

    public cTipoCar TipoActual
    {
        get { return tipoCar; }
    }

    /// <summary>
    /// Maps menu order, which groups by displacement, to enum order, which groups by model. Index 0
    /// to 3 are the 50cc a to d, 4 to 7 the 100cc, 8 to 11 the 150cc and 12 the rocket. For
    /// example, ind 5 gives b_100cc, enum value 4 and mesh coche_2/B. Any other index leaves the
    /// car unchanged.
    /// </summary>
    public void ActivarCochePorIndiceMenu(int ind)
    {
        switch (ind)
        {
            case 0: ActivarCoche(cCoche.cTipoCar.a_50cc); break;
            case 1: ActivarCoche(cCoche.cTipoCar.b_50cc); break;
            case 2: ActivarCoche(cCoche.cTipoCar.c_50cc); break;
            case 3: ActivarCoche(cCoche.cTipoCar.d_50cc); break;
            case 4: ActivarCoche(cCoche.cTipoCar.a_100cc); break;
            case 5: ActivarCoche(cCoche.cTipoCar.b_100cc); break;
            case 6: ActivarCoche(cCoche.cTipoCar.c_100cc); break;
            case 7: ActivarCoche(cCoche.cTipoCar.d_100cc); break;
            case 8: ActivarCoche(cCoche.cTipoCar.a_150cc); break;
            case 9: ActivarCoche(cCoche.cTipoCar.b_150cc); break;
            case 10: ActivarCoche(cCoche.cTipoCar.c_150cc); break;
            case 11: ActivarCoche(cCoche.cTipoCar.d_150cc); break;
            case 12: ActivarCoche(cCoche.cTipoCar.e_250cc); break;
        }
    }

    /// <summary>
    /// Shows only the chosen mesh, rebuilds the wheel layout for the model family and loads that
    /// model's tuning. cocheConRuedas is set back to true first so that only the rocket case ends
    /// with it false.
    /// </summary>
    public void ActivarCoche(cTipoCar tipoCar)
    {
        cocheConRuedas = true;

        //Desaparecemos todos los coches:
        for (int i = 0; i < listaEntidadesCar.Count; i++)
        {
            // Every mesh is faded out so that only the selected index ends up with Fading 1.
            listaEntidadesCar[i].Fading = 0.0f;
        }

        this.tipoCar = tipoCar;
        int indiceCoche = (int)tipoCar;

        listaEntidadesCar[indiceCoche].Fading = 1.0f;

        switch (tipoCar)
        {
            case cTipoCar.a_50cc: PasarAVeloz(); break;
            case cTipoCar.a_100cc: PasarAVeloz(); break;
            case cTipoCar.a_150cc: PasarAVeloz(); break;

            case cTipoCar.b_50cc: PasarAPesado(); break;
            case cTipoCar.b_100cc: PasarAPesado(); break;
            case cTipoCar.b_150cc: PasarAPesado(); break;

            case cTipoCar.c_50cc: PasarAManejable(); break;
            case cTipoCar.c_100cc: PasarAManejable(); break;
            case cTipoCar.c_150cc: PasarAManejable(); break;

            case cTipoCar.d_50cc: PasarAClasico(); break;
            case cTipoCar.d_100cc: PasarAClasico(); break;
            case cTipoCar.d_150cc: PasarAClasico(); break;

            case cTipoCar.e_250cc: PasarACohete(); break;
        }

        // Picks the wheel layout from index ranges that follow the enum order: 0 to 2 are a_*, 3
        // to 5 b_*, 6 to 8 c_*, 9 to 11 d_*, and anything else, meaning 12, is the rocket.
        if (indiceCoche >= 0 && indiceCoche < 3)
            PasarAVeloz();
        else if (indiceCoche >= 3 && indiceCoche < 6)
            PasarAPesado();
        else if (indiceCoche >= 6 && indiceCoche < 9)
            PasarAManejable();
        else if (indiceCoche >= 9 && indiceCoche < 12)
            PasarAClasico();
        else
            PasarACohete();

        // Each displacement step above 50cc adds 50 to the turbo speed and 20 to both speed
        // floors. For example, a_150cc gives 100+2·50=200 turbo, 40+2·20=80 normal minimum and
        // 30+2·20=70 braking minimum.
        int incVelocidadMax = 50;
        int incVelocidadMinEnNormal = 20;
        int incVelocidadMinFrenando = 20;
        switch (tipoCar)
        {
            case cTipoCar.a_50cc:
                multiplicadorAceleracion = 1.0f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 100.0f;
                velocidadMinimaEnNormal = 40.0f;
                velocidadMinimaFrenando = 30.0f;
                // Lateral speed is reduced by VELOCIDAD_SUPER_MINIMA, so a_* shifts at 40−20=20
                // units. The rocket below is the only case without this reduction.
                velocidadDesplazamientoLateral = 40.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.0f;
                velocidadRotacionCoche = 0.5f; 
                break;
            case cTipoCar.a_100cc:
                multiplicadorAceleracion = 1.0f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 100  + incVelocidadMax;
                velocidadMinimaEnNormal = 40   + incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 30   + incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 40.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.0f;
                velocidadRotacionCoche = 0.5f;
                break;
            case cTipoCar.a_150cc:
                multiplicadorAceleracion = 1.0f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 100 + 2*incVelocidadMax;
                velocidadMinimaEnNormal = 40 + 2*incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 30 + 2*incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 40.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.0f;
                velocidadRotacionCoche = 0.5f;
                break;

            case cTipoCar.b_50cc:
                multiplicadorAceleracion = 0.75f;
                fuerzaSalto = 13.0f;
                velocidadMaximaConTurbo = 80.0f;
                velocidadMinimaEnNormal = 40.0f;
                velocidadMinimaFrenando = 30.0f;
                velocidadDesplazamientoLateral = 45.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.5f;
                velocidadRotacionCoche = 0.75f;
                break;
            case cTipoCar.b_100cc:
                multiplicadorAceleracion = 0.75f;
                fuerzaSalto = 13.0f;
                velocidadMaximaConTurbo = 80      + incVelocidadMax;
                velocidadMinimaEnNormal = 40      + incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 30      + incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 45.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.5f;
                velocidadRotacionCoche = 0.75f;
                break;
            case cTipoCar.b_150cc:
                multiplicadorAceleracion = 0.75f;
                fuerzaSalto = 13.0f;
                velocidadMaximaConTurbo = 80      + 2*incVelocidadMax;
                velocidadMinimaEnNormal = 40      + 2*incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 30      + 2*incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 45.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.5f;
                velocidadRotacionCoche = 0.75f;
                break;

            case cTipoCar.c_50cc:
                multiplicadorAceleracion = 0.9f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 90.0f;
                velocidadMinimaEnNormal = 30.0f;
                velocidadMinimaFrenando = 20.0f;
                velocidadDesplazamientoLateral = 55.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.0f;
                velocidadRotacionCoche = 1.0f;
                break;
            case cTipoCar.c_100cc:
                multiplicadorAceleracion = 0.9f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 90   + incVelocidadMax;
                velocidadMinimaEnNormal = 30   + incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 20   + incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 55.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.0f;
                velocidadRotacionCoche = 1.0f;
                break;
            case cTipoCar.c_150cc:
                multiplicadorAceleracion = 0.9f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 90 + 2*incVelocidadMax;
                velocidadMinimaEnNormal = 30 + 2*incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 20 + 2*incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 55.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.0f;
                velocidadRotacionCoche = 1.0f;
                break;

            case cTipoCar.d_50cc:
                multiplicadorAceleracion = 1.5f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 80.0f;
                velocidadMinimaEnNormal = 40.0f;
                velocidadMinimaFrenando = 40.0f;
                velocidadDesplazamientoLateral = 40.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.5f;
                velocidadRotacionCoche = 2.0f;
                break;
            case cTipoCar.d_100cc:
                multiplicadorAceleracion = 1.5f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 80   + incVelocidadMax;
                velocidadMinimaEnNormal = 40   + incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 40   + incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 40.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.5f;
                velocidadRotacionCoche = 2.0f;
                break;
            case cTipoCar.d_150cc:
                multiplicadorAceleracion = 1.5f;
                fuerzaSalto = 9.0f;
                velocidadMaximaConTurbo = 80 + 2*incVelocidadMax;
                velocidadMinimaEnNormal = 40 + 2*incVelocidadMinEnNormal;
                velocidadMinimaFrenando = 40 + 2*incVelocidadMinFrenando;
                velocidadDesplazamientoLateral = 40.0f - VELOCIDAD_SUPER_MINIMA;
                velocidadIncrementoBarraDeCarga = 1.5f;
                velocidadRotacionCoche = 2.0f;
                break;


            // The rocket is the only model without wheels, which turns off wheel meshes, wheel
            // smoke and wheel debris and turns on rocket exhaust.
            case cTipoCar.e_250cc: //Cohete
                multiplicadorAceleracion = 3.0f;
                fuerzaSalto = 31.0f;
                velocidadMaximaConTurbo = 300.0f;
                velocidadMinimaEnNormal = 130.0f;
                velocidadMinimaFrenando = 90.0f;
                velocidadDesplazamientoLateral = 40.0f;
                velocidadIncrementoBarraDeCarga = 3.0f;
                velocidadRotacionCoche = 1.0f;
                cocheConRuedas = false;
                break;
        }
    }

    /// <summary>
    /// Revives the car and places it either at the origin on the start line with a full turbo bar,
    /// or at a respawn point derived from its current X. The respawn point is on the centre line (Z
    /// 0) at height 0.1. Reset also parks the debris wheels, reloads the respawn and stuck timers,
    /// levels the orientation and clears the stunt counters.
    /// </summary>
    public void Reset(bool toStartPoint, bool partidaRace)
    {
        avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_neutro;
        destruido = false;
        activarDestruccionCoche = false;
        temporizadorAntesDeVolverARestaurar.ActualTime = 0.5f;

        temporizadorParaDetectarQueNoPuedeAvanzar.ActualTime = tiempoParaDetectarQueNoPuedeAvanzar;

        //Desactivar ruedas destruibles
        for (int i = 0; i < listaRuedasDestruibles.Count; i++)
        {
            // Each debris wheel is parked at a different depth (i=2 gives (10000, -10200, 0)) so
            // the four do not overlap while disabled.
            listaRuedasDestruibles[i].Position = new Vector3(10000, -10000 - 100 * i, 0);
            listaRuedasDestruibles[i].Disable();
        }

        if (toStartPoint)
        {
            cocheEnLineaDeSalida = true;
            nivelTurboActual = 100.0f;
            carObject.Car.Chassis.Body.MoveTo(Vector3.Zero, Matrix.Identity);
        }
        else
        {
            Vector3 actualPos = carObject.Car.Chassis.Body.Position;
            // Respawn always puts the car back in the centre of the road, just above ground level.
            actualPos.Z = 0.0f; actualPos.Y = 0.1f;
            if (partidaRace)
            {
                // Race checkpoints: X=2500 goes back to 0, X=4000 to 3020 and X=7000 to 5520. An X
                // of 8000 or more keeps its current value.
                if (actualPos.X < 3000.0f)
                {//Primer trozo:
                    actualPos.X = 0.0f;
                }
                else if (actualPos.X < 5500.0f)
                {//Segundo trozo:
                    actualPos.X = 3020.0f;
                }
                else if (actualPos.X < 8000.0f)
                {//Tercer trozo:
                    actualPos.X = 5520.0f;
                }
            }
            else
            {//En modo practica te coloca en la siguiente marca:
                // Truncates to the last multiple of 1000. X=2750 becomes 2000. The int cast
                // truncates toward zero, so X=-500 becomes 0.
                actualPos.X = 1000 * ((int)(actualPos.X / 1000.0f));
            }
            
            carObject.Car.Chassis.Body.MoveTo(actualPos, Matrix.Identity);
            dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_respawn);
        }
        // The orientation is set again after MoveTo so that any roll or spin is removed at
        // respawn.
        carObject.Car.Chassis.Body.Orientation = Matrix.Identity;

        haEstadoEnCuadrante1 = false;
        haEstadoEnCuadrante2 = false;
        haEstadoEnCuadrante3 = false;
        haEstadoEnCuadrante4 = false;
        numero360EnElAireEstaVez = 0;
    }

    /// <summary>
    /// Teleports the chassis and levels its orientation. No game state such as destruido or the
    /// timers is touched.
    /// </summary>
    public void MoveTo(Vector3 pos)
    {
        carObject.Car.Chassis.Body.MoveTo(pos, Matrix.Identity);
    }

    /// <summary>
    /// Rebuilds all action flags from the current input. Every flag is cleared first, so with input
    /// blocked by the system guide or a running end-of-game timer the car only idles. Jump, turbo
    /// and stunt flags are level-triggered and stay true on every frame the control is held.
    /// </summary>
    private void GestionarAccionesJugadorOIA(GameTime gameTime, GamePadState gamepadState, KeyboardState keyState, List<cObstaculo> listaObstaculos)
    {
        //Por defecto:
        accionAcelerar = false;
        accionTurboManual = false;
        // The arrow turbo timer advances here every frame, whether or not input is blocked.
        temporizadorAccionTurboPorFlecha.Update(gameTime);
        accionMovimientoLateralIzquierda = false;
        accionMovimientoLateralDerecha = false;
        accionSaltar = false;
        accionFrenar = false;
        accionRestaurar = false;
        accionPirueta1 = false; accionPirueta2 = false; accionPirueta3 = false; accionPirueta4 = false;
        accionPiruetaRapida1 = false; accionPiruetaRapida2 = false;
        actualZMovement = 0.0f;

        if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
        {
            //Acelerar:
            accionAcelerar = gamepadState.Triggers.Right > 0 || keyState.IsKeyDown(Keys.A);

            //Turbo:
            accionTurboManual = (gamepadState.Buttons.A == ButtonState.Pressed || keyState.IsKeyDown(Keys.Space)) && temporizadorAccionTurboPorFlecha.GetZero();

            //Movimiento lateral:
            switch (dBase.dificultad)
            {
                // On the three easier levels the left stick X axis and the Up and Down keys shift
                // lanes. A positive X sets the izquierda flag, which GestionarCocheEnBuenEstado
                // turns into +Z movement.
                case cBase.cDificultad.veryEasy:
                case cBase.cDificultad.easy:
                case cBase.cDificultad.normal:
                    accionMovimientoLateralIzquierda = (gamepadState.ThumbSticks.Left.X > 0.0f || keyState.IsKeyDown(Keys.Up));
                    accionMovimientoLateralDerecha = (gamepadState.ThumbSticks.Left.X < 0.0f || keyState.IsKeyDown(Keys.Down));
                    break;
                // On hard levels lane shifting moves to the left stick Y axis and the Right and
                // Left keys, with the sign inverted.
                case cBase.cDificultad.hard:
                case cBase.cDificultad.veryHard:
                    accionMovimientoLateralIzquierda = (gamepadState.ThumbSticks.Left.Y < 0.0f || keyState.IsKeyDown(Keys.Right));
                    accionMovimientoLateralDerecha = (gamepadState.ThumbSticks.Left.Y > 0.0f || keyState.IsKeyDown(Keys.Left));
                    break;
            }

            //Saltar:
            accionSaltar = (gamepadState.Buttons.B == ButtonState.Pressed || keyState.IsKeyDown(Keys.E));

            //Frenar:
            accionFrenar = (gamepadState.Triggers.Left > 0 || keyState.IsKeyDown(Keys.D));

            //Restaurar:
            accionRestaurar = temporizadorParaRestauracionAutomatica.GetZero();

            //Piruetas:
            if (gamepadState.Buttons.Y == ButtonState.Pressed)
            {//Pirueta random:
                // Holding Y picks a new random stunt on every frame: 0–24 gives stunt 1, 25–49
                // stunt 2, 50–74 stunt 3 and 75–99 stunt 4.
                int numRandom = dBase.random.Next(0, 100);
                if (numRandom < 25)
                {
                    accionPirueta1 = true;
                }
                else if (numRandom < 50)
                {
                    accionPirueta2 = true;
                }
                else if (numRandom < 75)
                {
                    accionPirueta3 = true;
                }
                else
                {
                    accionPirueta4 = true;
                }
            }
            else
            {//Pirueta mano derecha:
                // Without Y, the right stick direction or keys 1 to 4 pick a stunt. Several can be
                // true at once, and GestionarCocheEnBuenEstado takes the lowest-numbered one.
                accionPirueta1 = (gamepadState.ThumbSticks.Right.Y > 0.0f || keyState.IsKeyDown(Keys.D1));
                accionPirueta2 = (gamepadState.ThumbSticks.Right.Y < 0.0f || keyState.IsKeyDown(Keys.D2));
                accionPirueta3 = (gamepadState.ThumbSticks.Right.X > 0.0f || keyState.IsKeyDown(Keys.D3));
                accionPirueta4 = (gamepadState.ThumbSticks.Right.X < 0.0f || keyState.IsKeyDown(Keys.D4));
            }
            // The X button or key 5 sets exactly one of the two quick stunts, chosen 50/50.
            if (gamepadState.Buttons.X == ButtonState.Pressed || keyState.IsKeyDown(Keys.D5))
            {
                if (dBase.random.Next(0, 100) < 50)
                {
                    accionPiruetaRapida1 = true;
                }
                else
                {
                    accionPiruetaRapida2 = true;
                }
            }

            //Movimiento vertical (si hay mematorcico):
            switch (dBase.dificultad)
            {
                // Roll input uses whichever left stick axis is not used for lane shifting at that
                // difficulty, negated.
                case cBase.cDificultad.veryEasy:
                case cBase.cDificultad.easy:
                case cBase.cDificultad.normal:
                    actualZMovement = -gamepadState.ThumbSticks.Left.Y;
                    break;
                case cBase.cDificultad.hard:
                case cBase.cDificultad.veryHard:
                    actualZMovement = -gamepadState.ThumbSticks.Left.X;
                    break;
            }
        }
    }

    /// <summary>
    /// Per-frame driver. When physics is off it stops every car sound and does nothing else. When
    /// the car is active it disables particles, casts the terrain ray, applies input through the
    /// intact or destroyed handler, respawns if allowed, clamps the position and re-enables
    /// particles. Timers, stuck detection, sounds and records then run whether or not the car is
    /// active.
    /// </summary>
    public void Update(GameTime gameTime, bool partidaNormal, Camera Camera, GamePadState gamepadState, KeyboardState keyState, List<cObstaculo> listaObstaculos)
    {
        if (dBase.fisicaActiva)
        {
            if (active)
            {
                // Particles are switched off first and GestionarParticulas re-enables them later
                // in the same frame, so they stay off whenever the car is inactive.
                DesactivateParticles();

                // Must run before LimitarPosicionDelCoche and the crash check, because both read
                // the posicionTerreno it writes.
                ProtegerCocheParaQueNoAtravieseElTerreno();
                CalcularDireccionDesplazamiento();
                // Landing while a stunt is still in progress makes the avatar lament and shows the
                // failed-stunt word with a 25% chance.
                if (!EnElAire && avatarConduciendo.nivelPirueta != cAvatarConduciendo.cNivelPirueta.ninguno)
                {
                    avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_lamento;
                    if (dBase.random.Next(0, 100) < 25)
                        dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_piruetaMal);
                }
                GestionarAccionesJugadorOIA(gameTime, gamepadState, keyState, listaObstaculos);

                if (!destruido)
                {//Si el coche NO está destruido
                    GestionarCocheEnBuenEstado(gameTime);
                }
                else
                {//Si el coche SI está destruido
                    GestionarCocheDestruido(gameTime);
                }

                // Respawn needs three conditions: the post-reset delay has elapsed, the automatic
                // restore timer has run out (which only happens while destroyed), and at least one
                // life is left.
                if (temporizadorAntesDeVolverARestaurar.GetZero() && accionRestaurar && dBase.numLives>=1)
                {
                    Reset(false, partidaNormal);
                }

                LimitarPosicionDelCoche();
                GestionarParticulas(gameTime, carObject.Car.Chassis.Body.Position, Camera);
            }

            temporizadorAntesDeVolverARestaurar.Update(gameTime);
            temporizadorPorManchaTerrenoPisada.Update(gameTime);
            temporizadorForzarVELOCIDAD_SUPER_MINIMA.Update(gameTime);

            // The restore timer is held at 2.0 while the car is intact, so the countdown always
            // starts fresh at each destruction.
            if (destruido)
            {
                temporizadorParaRestauracionAutomatica.Update(gameTime);
            }
            else
            {
                temporizadorParaRestauracionAutomatica.ActualTime = 2.0f;
            }

            // The stuck timer only advances while the X speed is below
            // LIMITE_VELOCIDAD_ANTES_DE_EXPLOTAR, so this fires after
            // tiempoParaDetectarQueNoPuedeAvanzar of being blocked. Destruir ignores repeated
            // calls.
            if (temporizadorParaDetectarQueNoPuedeAvanzar.GetZero())
            {
                Destruir(Vector3.Zero);
            }

            //Sonidos coche:
            if (EnLineaDeSalida)
            {
                // The idle engine plays on the start line. After that, the moving engine plays
                // only while intact and while the race sound flag is set.
                sonidoMotorParado.Play();
            }
            else
            {
                if(!destruido && dBase.estamosJugandoParaReproducirSonidosCarrera)
                    sonidoMotorMovimiento.Play();
                else
                    sonidoMotorMovimiento.Stop();
            }
            // The engine category volume is the ratio of X speed to turbo speed. For example, 100
            // of 200 gives 0.5 and an arrow turbo at twice max gives 2.0. velocidadActual is not
            // refreshed while the car is destroyed, so the last intact value is kept.
            float volumenActualAccionCoche = (velocidadActual.X / velocidadMaximaConTurbo);
            dBase.soundManager.AudioEngine.GetCategory("Motor").SetVolume(volumenActualAccionCoche);

            // Records are truncated to whole units when stored in dBase.
            if (Position.X >= dBase.distanciaMasLargaRecorrida)
            {
                dBase.distanciaMasLargaRecorrida = (int)Position.X;                
            }

            if (ultimoSaltoRealizado >= dBase.saltoMasAltoRealizado)
            {
                dBase.saltoMasAltoRealizado = (int)ultimoSaltoRealizado;
            }

            // Any height above 9 arms the impact sound, which then plays on the first grounded,
            // intact frame and disarms.
            if (ultimoSaltoRealizado > 9.0f)
            {
                hayQueReproducirGolpeDeCocheContraSuelo = true;
            }
            if (!EnElAire && !destruido && hayQueReproducirGolpeDeCocheContraSuelo)
            {
                hayQueReproducirGolpeDeCocheContraSuelo = false;
                sonidoGolpeCocheContraTerreno.Play();
            }
        }
        else
        {
            // With physics paused every car sound stops and a pending impact sound is dropped.
            sonidoSalto.Stop();
            sonidoManchaDerrape.Stop();
            sonidoMotorTurbo.Stop();
            sonidoMotorTurboSecundario.Stop();
            sonidoMotorParado.Stop();
            sonidoMotorMovimiento.Stop();
            sonidoGolpeCocheContraTerreno.Stop();
            hayQueReproducirGolpeDeCocheContraSuelo = false;
        }

        // Every 1.0 of this timer the visited quadrants are forgotten, so a roll only counts if
        // all four are seen within one window. This runs even while physics is paused.
        if (temporizadorParaPoderCompletar360.GetZero())
        {
            temporizadorParaPoderCompletar360.ActualTime = 1.0f;
            haEstadoEnCuadrante1 = false;
            haEstadoEnCuadrante2 = false;
            haEstadoEnCuadrante3 = false;
            haEstadoEnCuadrante4 = false;
        }
        temporizadorParaPoderCompletar360.Update(gameTime);
    }
    
    /// <summary>
    /// Driving step for an intact car. It works on a copy of the chassis velocity with Z zeroed, so
    /// lateral motion exists only in the frames where a shift is held. The steps are stain and
    /// arrow effects, spin decay, throttle, roll input, turbo and bar, ground or air actions, then
    /// the speed floors and write-back in GestionarVelocidad, and finally the handbrake.
    /// </summary>
    private void GestionarCocheEnBuenEstado(GameTime gameTime)
    {
        velocidadActual = carObject.Car.Chassis.Body.Velocity; velocidadActual.Z = 0.0f;
        estamosEnUnaMancha = false;
        ProcesarEfectoDeManchasYFlechasVelocidadDeTerrenoSobreCoche();
        
        // The stain spin decays by elapsed ms / 130 radians per frame. From 2π at 16 ms frames
        // that is about 0.123 per frame, so it lasts about 51 frames (roughly 0.8 s). It is
        // clamped at zero.
        if (rotY > 0.0f)
        {
            rotY -= gameTime.ElapsedGameTime.Milliseconds / 130.0f;
        }
        if (rotY < 0.0f)
        {
            rotY = 0.0f;
        }

        //Aceleración:
        
        float incAceler = 0.1f;
        // Without input the physics car still gets a throttle of 0.1. With input it gets the
        // model's multiplier, for example 0.75 for b_* or 3.0 for the rocket.
        if (accionAcelerar)
            incAceler = 1.0f*multiplicadorAceleracion;
        carObject.Car.Accelerate = incAceler;

        //Giro:
        if (actualZMovement != 0.0f)
        {
            // Roll grows by velocidadRotacionCoche·stick/100 per frame. d_* at full stick adds
            // 0.02 rad per frame. Releasing the stick snaps the extra roll back to zero.
            rotZ += velocidadRotacionCoche * actualZMovement / 100.0f;
        }
        else
        {
            rotZ = 0.0f;
        }

        //Turbo:        
        if (!cocheEnLineaDeSalida && (!EnElAire && !estamosEnUnaMancha) && ((accionTurboManual && nivelTurboActual > 0) || (!temporizadorAccionTurboPorFlecha.GetZero() && nivelTurboActual > 0)))
        {
            // Reached only away from the start line, on the ground, off any stain and with a
            // nonempty bar, when manual turbo is held or the arrow timer is running. Only manual
            // turbo drains the bar: ms/40 per frame, so 0.4 per 16 ms frame empties 100 in about
            // 250 frames. Each drained frame also pushes recharging back by 2.0.
            if (accionTurboManual)
            {
                nivelTurboActual -= gameTime.ElapsedGameTime.Milliseconds / 40.0f;
                temporizadorEsperaAntesDeCargarTurbo.ActualTime = 2.0f;
            }

            // One of the two turbo engine sounds is chosen at random on every turbo frame.
            turboActivado = true;

            //Reproducir sonido motor
            if (dBase.random.Next(0, 100) < 50)
                sonidoMotorTurbo.Play();
            else
                sonidoMotorTurboSecundario.Play();
        }
        else
        {
            turboActivado = false;

            // Recharge is velocidadIncrementoBarraDeCarga·ms/40 per frame. b_* at 1.5 gains 0.6
            // per 16 ms frame.
            if (temporizadorEsperaAntesDeCargarTurbo.GetZero())
            {//Ha pasado tiempo suficiente para restaurar el turbo, reestablecemos este nivel:
                nivelTurboActual += velocidadIncrementoBarraDeCarga * gameTime.ElapsedGameTime.Milliseconds / 40.0f;
            }
            temporizadorEsperaAntesDeCargarTurbo.Update(gameTime);
        }

        // Clamps the bar to 0 to 100 after either the drain or the recharge.
        if (nivelTurboActual > 100.0f) nivelTurboActual = 100.0f;
        if (nivelTurboActual < 0.0f) nivelTurboActual = 0.0f;

        // Lane shifts and jumps are only possible on the ground, and the shift tilt is cleared
        // there every frame.
        if (!EnElAire)
        {
            //Reset:
            rotYExtra = 0;

            //Desplazamiento lateral:
            float incDesplazamientoLateral = 0.0f;
            
            // No lane shift below 20 on X. If both directions are held, the second check wins and
            // the car moves toward −Z. The avatar lean is set only from its neutral state.
            if (velocidadActual.X > VELOCIDAD_SUPER_MINIMA)
            {
                if (accionMovimientoLateralIzquierda)
                {
                    rotYExtra = -MathHelper.Pi / 16.0f;
                    if(avatarConduciendo.accionAvatar == cAvatarConduciendo.cAccionAvatar.av_neutro)
                        avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_derecha;
                    incDesplazamientoLateral = velocidadDesplazamientoLateral;
                }
                if (accionMovimientoLateralDerecha)
                {
                    rotYExtra = MathHelper.Pi / 16.0f;
                    if (avatarConduciendo.accionAvatar == cAvatarConduciendo.cAccionAvatar.av_neutro)
                        avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_izquierda;
                    incDesplazamientoLateral = -velocidadDesplazamientoLateral;
                }
            }

            //Saltar:
            if(accionSaltar)
            {
                // Adds fuerzaSalto to the upward speed. With the button held this repeats on every
                // frame the car is still grounded.
                sonidoSalto.RestartAndPlay();                
                velocidadActual.Y += fuerzaSalto;
            }
            
            // Z was zeroed at the top, so the lateral speed is exactly
            // ±velocidadDesplazamientoLateral or 0.
            velocidadActual.Z += incDesplazamientoLateral; //Desplazamiento lateral MEDIANTE acceleracion

        }
        else if(!EnLineaDeSalida)
        {
            // In the air, lateral speed is removed. A stunt can start only from the neutral avatar
            // state, in the priority order 1 to 4 and then quick 1 and 2. Holding the matching
            // input while in stunt N keeps it going through MantenerPirueta.
            velocidadActual.Z = 0.0f;
            if (avatarConduciendo.accionAvatar == cAvatarConduciendo.cAccionAvatar.av_neutro)
            {
                if (accionPirueta1)
                {
                    avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_transicionHaciaPirueta1;
                }
                else if (accionPirueta2)
                {
                    avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_transicionHaciaPirueta2;
                }
                else if (accionPirueta3)
                {
                    avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_transicionHaciaPirueta3;
                }
                else if (accionPirueta4)
                {
                    avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_transicionHaciaPirueta4;
                }
                else if(accionPiruetaRapida1)
                {
                    avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_PiruetaRapida_1;
                }
                else if (accionPiruetaRapida2)
                {
                    avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_PiruetaRapida_2;
                }
            }
            else
            {
                if(avatarConduciendo.accionAvatar == cAvatarConduciendo.cAccionAvatar.av_enPirueta1 && accionPirueta1)
                {
                    avatarConduciendo.MantenerPirueta();
                }
                else if (avatarConduciendo.accionAvatar == cAvatarConduciendo.cAccionAvatar.av_enPirueta2 && accionPirueta2)
                {
                    avatarConduciendo.MantenerPirueta();
                }
                else if (avatarConduciendo.accionAvatar == cAvatarConduciendo.cAccionAvatar.av_enPirueta3 && accionPirueta3)
                {
                    avatarConduciendo.MantenerPirueta();
                }
                else if (avatarConduciendo.accionAvatar == cAvatarConduciendo.cAccionAvatar.av_enPirueta4 && accionPirueta4)
                {
                    avatarConduciendo.MantenerPirueta();
                }
            }

        }

        // Applies turbo or speed floors, stuck detection and the start-line override, and writes
        // velocidadActual to the chassis.
        GestionarVelocidad(turboActivado, gameTime);

        //Frenar:
        if (accionFrenar)
        {
            // The handbrake is fully on or off. There is no partial value.
            carObject.Car.HBrake = 1.0f;
        }
        else
        {
            carObject.Car.HBrake = 0.0f;
        }
    }

    private void LimitarPosicionDelCoche()
    {
        // Clamps the chassis position: Z within ±40, Y not below this frame's terrain hit point, X
        // at most 1,000,000. On the start line everything is replaced by (0, 0.5, 0).
        Vector3 tmpV = carObject.Car.Chassis.Body.Position;
        //Limites de movimiento lateral:
        if (tmpV.Z < -40.0f)
            tmpV.Z = -40.0f;
        if (tmpV.Z > 40.0f)
            tmpV.Z = 40.0f;

        //Limite de altura de terreno:
        if (tmpV.Y < posicionTerreno.Y)
        {
            tmpV.Y = posicionTerreno.Y;
        }

        //Limite adelante:
        if (tmpV.X > 1000000)
        {
            tmpV.X = 1000000;
        }

        if (cocheEnLineaDeSalida)
        {
            tmpV = Vector3.UnitY * 0.5f;
        }

        carObject.Car.Chassis.Body.Position = tmpV;
    }

    private void GestionarParticulas(GameTime gameTime, Vector3 posicionCoche, Camera camera)
    {
        //Humo por congelador:
        if (destruido)
        {
            // A destroyed car emits wreck smoke at its position and no turbo smoke.
            humoCocheDestruido.AddParticle(posicionCoche, Vector3.Zero);
        }
        else if (turboActivado)
        {            
            // Turbo smoke spawns 5 units behind and 0.3 above the car, with a random Z offset in
            // [-2, 2) from NextDouble in [0, 1).
            Vector3 tmpV = posicionCoche;
            tmpV.Z += (-2.0f + 4.0f * (float)dBase.random.NextDouble());
            tmpV.Y += 0.3f;
            tmpV.X -= 5.0f;

            // Smoke inherits a fraction of the chassis velocity: 0.25 for every wheeled model and
            // 0.1 for the rocket.
            float factorVelocidadHumoTurbo = 0.25f;
            switch (tipoCar)
            {
                case cTipoCar.a_50cc:
                case cTipoCar.b_50cc:
                case cTipoCar.c_50cc:
                case cTipoCar.d_50cc:
                    factorVelocidadHumoTurbo = 0.25f;
                    break;
                case cTipoCar.a_100cc:
                case cTipoCar.b_100cc:
                case cTipoCar.c_100cc:
                case cTipoCar.d_100cc:
                    factorVelocidadHumoTurbo = 0.25f;
                    break;
                case cTipoCar.a_150cc:
                case cTipoCar.b_150cc:
                case cTipoCar.c_150cc:
                case cTipoCar.d_150cc:
                    factorVelocidadHumoTurbo = 0.25f;
                    break;
                case cTipoCar.e_250cc:
                    factorVelocidadHumoTurbo = 0.1f;
                    break;
            }

            // Manual and arrow turbo feed separate systems, so each can keep its own look.
            if (accionTurboManual)
            {
                humoCocheTurboManual.AddParticle(tmpV, factorVelocidadHumoTurbo * carObject.Car.Chassis.Body.Velocity);
            }
            else
            {
                humoCocheTurboPorFlecha.AddParticle(tmpV, factorVelocidadHumoTurbo * carObject.Car.Chassis.Body.Velocity);
            }
        }

        // Wheel smoke needs wheels, ground contact, a car off the start line and no stain spin in
        // progress. It inherits 0.2 of the chassis velocity under turbo and 0.5 otherwise.
        if (cocheConRuedas && !EnElAire && !EnLineaDeSalida && rotY == 0)
        {//Humo ruedas:
            Vector3 tmpV = posicionCoche;
            tmpV.Z += (-2.0f + 4.0f * (float)dBase.random.NextDouble());
            tmpV.Y += 0.3f;
            tmpV.X -= 5.0f;
            if (turboActivado)
            {                
                listaHumoRuedasCoche[dBase.indiceDeHumoDeRuedas].AddParticle(tmpV, 0.2f * carObject.Car.Chassis.Body.Velocity);
            }
            else
            {
                listaHumoRuedasCoche[dBase.indiceDeHumoDeRuedas].AddParticle(tmpV, 0.5f * carObject.Car.Chassis.Body.Velocity);
            }
        }

        // The rocket emits exhaust whenever intact, with a velocity fraction of 0.1 under turbo
        // and 0.5 otherwise.
        if (!destruido && !cocheConRuedas)
        {//Humo chorro
            Vector3 tmpV = posicionCoche;
            tmpV.Z += (-2.0f + 4.0f * (float)dBase.random.NextDouble());
            tmpV.Y += 0.3f;
            tmpV.X -= 5.0f;
            if (turboActivado)
            {
                humoCohete.AddParticle(tmpV, 0.1f * carObject.Car.Chassis.Body.Velocity);
            }
            else
            {
                humoCohete.AddParticle(tmpV, 0.5f * carObject.Car.Chassis.Body.Velocity);
            }
        }

        // Only the selected wheel-smoke variant is re-enabled. The other four stay off after
        // DesactivateParticles. Every enabled system gets the current camera matrices.
        listaHumoRuedasCoche[dBase.indiceDeHumoDeRuedas].Enabled = true;
        listaHumoRuedasCoche[dBase.indiceDeHumoDeRuedas].SetCamera(camera.ViewMatrix, camera.ProjectionMatrix);

        humoCocheTurboManual.Enabled = true;
        humoCocheTurboManual.SetCamera(camera.ViewMatrix, camera.ProjectionMatrix);

        humoCocheTurboPorFlecha.Enabled = true;
        humoCocheTurboPorFlecha.SetCamera(camera.ViewMatrix, camera.ProjectionMatrix);

        humoCocheDestruido.Enabled = true;
        humoCocheDestruido.SetCamera(camera.ViewMatrix, camera.ProjectionMatrix);

        humoCohete.Enabled = true;
        humoCohete.SetCamera(camera.ViewMatrix, camera.ProjectionMatrix);
    }

    private void CalcularDireccionDesplazamiento()
    {
        // Takes the Down axis of the car's local world matrix as the direction, normalized.
        carDirection = carObject.localWorld.Down;
        carDirection.Normalize();
    }

    /// <summary>
    /// Sets the X speed for the frame. Turbo forces it to the turbo speed, manual, or twice that,
    /// arrow: a_150cc gives 200 or 400. Otherwise it raises X to the braking floor when braking, or
    /// to the normal floor. For a_50cc, X=25 becomes 30 when braking and 40 when not. Start-line
    /// and forced-speed overrides come last.
    /// </summary>
    private void GestionarVelocidad(bool turboActivado, GameTime gameTime)
    {
        //Velocidad:
        if (turboActivado)
        {
            // Each turbo frame rearms a short controller vibration.
            dBase.temporizadorVibracionMando.ActualTime = 0.2f;

            if (accionTurboManual)
                velocidadActual.X = velocidadMaximaConTurbo;
            else
                velocidadActual.X = 2.0f * velocidadMaximaConTurbo;
        }
        else if (accionFrenar && velocidadActual.X < velocidadMinimaFrenando)
        {
            velocidadActual.X = velocidadMinimaFrenando;
        }
        else if (velocidadActual.X < velocidadMinimaEnNormal)
        {
            velocidadActual.X = velocidadMinimaEnNormal;                
        }

        
        // The test reads the physics body's velocity, not the floor-adjusted velocidadActual, so a
        // car pressed against an obstacle still counts as stuck.
        if (Velocidad.X < LIMITE_VELOCIDAD_ANTES_DE_EXPLOTAR)
        {
            temporizadorParaDetectarQueNoPuedeAvanzar.Update(gameTime);                        
        }
        else
        {
            temporizadorParaDetectarQueNoPuedeAvanzar.ActualTime = tiempoParaDetectarQueNoPuedeAvanzar;
        }
        
        // On the start line the car is held still and the stuck timer is kept full so standing
        // there never destroys it.
        if (cocheEnLineaDeSalida)
        {
            velocidadActual = Vector3.Zero;
            temporizadorParaDetectarQueNoPuedeAvanzar.ActualTime = tiempoParaDetectarQueNoPuedeAvanzar;
        }
        else if (!temporizadorForzarVELOCIDAD_SUPER_MINIMA.GetZero())
        {
            velocidadActual.X = VELOCIDAD_SUPER_MINIMA;
        }
        
        // The chassis velocity is replaced outright, so physics only contributes the Y and Z the
        // code kept.
        carObject.Car.Chassis.Body.Velocity = velocidadActual;
    }

    /// <summary>
    /// Keeps the avatar lamenting and, on the first frame after an upside-down landing, throws the
    /// four wheels as debris.
    /// </summary>
    private void GestionarCocheDestruido(GameTime gameTime)
    {
        avatarConduciendo.accionAvatar = cAvatarConduciendo.cAccionAvatar.av_lamento;

        //Romper las ruedas la primera vez que se destruye el coche:
        if (activarDestruccionCoche)
        {
            // Cleared first so the wheels are thrown only once per destruction.
            activarDestruccionCoche = false;

            //Ruedas destruibles:
            if (cocheConRuedas)
            {
                // Each wheel starts at its physics wheel position with a random X and Z in [-10,
                // -1] (Next(0, 10) gives 0 to 9), an upward 10, and half the chassis velocity
                // added.
                listaRuedasDestruibles[0].Enable(carObject.worldRueda1.Translation);
                listaRuedasDestruibles[0].SetVelocity(new Vector3(-10 + dBase.random.Next(0, 10), 10.0f, -10 + dBase.random.Next(0, 10)) + 0.5f * carObject.Car.Chassis.Body.Velocity);
                
                listaRuedasDestruibles[1].Enable(carObject.worldRueda2.Translation);
                listaRuedasDestruibles[1].SetVelocity(new Vector3(-10 + dBase.random.Next(0, 10), 10.0f, -10 + dBase.random.Next(0, 10)) + 0.5f * carObject.Car.Chassis.Body.Velocity);
                
                listaRuedasDestruibles[2].Enable(carObject.worldRueda3.Translation);
                listaRuedasDestruibles[2].Position = carObject.worldRueda3.Translation;
                listaRuedasDestruibles[2].SetVelocity(new Vector3(-10 + dBase.random.Next(0, 10), 10.0f, -10 + dBase.random.Next(0, 10)) + 0.5f * carObject.Car.Chassis.Body.Velocity);
                
                listaRuedasDestruibles[3].Enable(carObject.worldRueda4.Translation);
                listaRuedasDestruibles[3].SetVelocity(new Vector3(-10 + dBase.random.Next(0, 10), 10.0f, -10 + dBase.random.Next(0, 10)) + 0.5f * carObject.Car.Chassis.Body.Velocity);
            }
        }
    }

    /// <summary>
    /// Degrees to radians. 180 gives π.
    /// </summary>
    public float GradToRadian(float grad)
    {
        return 2.0f * FPI * grad / 360.0f;
    }

    /// <summary>
    /// Radians to degrees. Values of 360 or more are reduced below 360: 7.0 rad is about 401.07°
    /// and becomes about 41.07°. Negative results are not wrapped, so −π/2 stays −90, which is why
    /// the quadrant tests also check negative ranges.
    /// </summary>
    public float RadianToGrad(float rad)
    {
        float returnValue = 360.0f * rad / (2.0f * FPI);
        while (returnValue >= 360)
        {
            returnValue -= 360.0f;
        }
        return returnValue;
    }

    public void UpdateCarWorld(GameTime gameTime, Camera Camera)
    {
        // Each axis of the angular velocity is clamped to ±2 rad/s before being written back,
        // which limits how fast the car can tumble.
        angularVActual = carObject.Car.Chassis.Body.AngularVelocity;
        if (angularVActual.X > limiteAngular) { angularVActual.X = limiteAngular; }
        if (angularVActual.Y > limiteAngular) { angularVActual.Y = limiteAngular; }
        if (angularVActual.Z > limiteAngular) { angularVActual.Z = limiteAngular; }
        if (angularVActual.X < -limiteAngular) { angularVActual.X = -limiteAngular; }
        if (angularVActual.Y < -limiteAngular) { angularVActual.Y = -limiteAngular; }
        if (angularVActual.Z < -limiteAngular) { angularVActual.Z = -limiteAngular; }
        carObject.Car.Chassis.Body.AngularVelocity = angularVActual;

        // With physics paused the chassis stops rotating entirely.
        if (!dBase.fisicaActiva)
            carObject.Car.Chassis.Body.AngularVelocity = Vector3.Zero;

        //Actualizamos la nueva matriz de orientacion:
        //Orden de las matrices de rotacion no importa, siempre se hace en Pitch, Yaw and Roll
        actualOrient = carObject.Car.Chassis.Body.Orientation;
        // The orientation is split into scale, rotation and translation so the rotation can be
        // turned into Euler angles and rebuilt.
        actualOrient.Decompose(out s, out r, out t);    //quaternion Quaternion.CreateFromRotationMatrix

        Vector3 tmpCarEuler = QuaternionToEuler(r);
        // The physics yaw is discarded. Yaw comes only from the stain spin and the lane-shift
        // tilt.
        tmpCarEuler.Y = rotY + rotYExtra;
        if (!EnElAire)
        {
            rotZ = 0;
            rotX = 0;
        }
        tmpCarEuler.Z += rotZ;
        tmpCarEuler.X += rotX;
        // XNA multiplies row vectors, so this applies the scale, then the rotations about X, Y and
        // Z, and then the translation.
        Matrix tmpOrient = Matrix.CreateScale(s) * Matrix.CreateRotationX(tmpCarEuler.X) * Matrix.CreateRotationY(tmpCarEuler.Y) * Matrix.CreateRotationZ(tmpCarEuler.Z) * Matrix.CreateTranslation(t);
        carObject.Car.Chassis.Body.Orientation = tmpOrient;

        //Actualizar world para pintar coche:
        listaEntidadesCar[(int)tipoCar].LocalWorld = carObject.localWorld;

        // The single visible mesh follows the physics car. Wheel meshes are hidden for a wreck or
        // for the rocket.
        if (destruido || !cocheConRuedas)
        {//Coche destruido, desaparecemos ruedas personalizadas:
            carRueda1.Fading = 0.0f;
            carRueda2.Fading = 0.0f;
            carRueda3.Fading = 0.0f;
            carRueda4.Fading = 0.0f;
        }
        else
        {
            carRueda1.Fading = 1.0f;
            carRueda2.Fading = 1.0f;
            carRueda3.Fading = 1.0f;
            carRueda4.Fading = 1.0f;
        }
        // A wreck's X and Z speeds are pulled toward zero by ms/10 per frame. This is integer
        // division, so 16 ms subtracts 1 and anything under 10 ms subtracts nothing. Each axis is
        // clamped at zero so it never reverses: Z=3.5 becomes 2.5, and Z=0.5 becomes 0.
        if (destruido)
        {//Si el coche está destruido, ponemos su velocidad a cero en X y en Z:
            Vector3 cm = carObject.Car.Chassis.Body.Velocity;
            if (cm.Z > 0)
            {
                cm.Z -= gameTime.ElapsedGameTime.Milliseconds / 10;
                if (cm.Z < 0)
                {
                    cm.Z = 0;
                }
            }
            else if (cm.Z < 0)
            {
                cm.Z += gameTime.ElapsedGameTime.Milliseconds / 10;
                if (cm.Z > 0)
                {
                    cm.Z = 0;
                }
            }

            if (cm.X > 0)
            {
                cm.X -= gameTime.ElapsedGameTime.Milliseconds / 10;
                if (cm.X < 0)
                {
                    cm.X = 0;
                }
            }
            else if (cm.X < 0)
            {
                cm.X += gameTime.ElapsedGameTime.Milliseconds / 10;
                if (cm.X > 0)
                {
                    cm.X = 0;
                }
            }
            carObject.Car.Chassis.Body.Velocity = cm;            
        }
        else
        {
            // The wheel meshes track the physics wheels only while the car is intact.
            carRueda1.LocalWorld = carObject.worldRueda1;
            carRueda2.LocalWorld = carObject.worldRueda2;
            carRueda3.LocalWorld = carObject.worldRueda3;
            carRueda4.LocalWorld = carObject.worldRueda4;
        }

        Vector3 velocidadActualV3 = carObject.Car.Chassis.Body.Velocity;

        //En este bucle comprobamos que el coche no toque el suelo de forma brusca:        
        if (!destruido && (Position.Y - 2.0f) <= posicionTerreno.Y)
        {
            // Within 2 units of the terrain, a roll between 90° and 180° either way counts as
            // landing upside down and destroys the car. With the threshold at 0 the bounds are
            // exactly ±π/2 and ±π.
            float umbralComprobar = 0.0f;
            if (tmpCarEuler.Z > MathHelper.PiOver2 + umbralComprobar && tmpCarEuler.Z < FPI - umbralComprobar)
            {//Del 90º al 180º
                Destruir(Vector3.Zero);
            }
            else if (tmpCarEuler.Z < -MathHelper.PiOver2 + umbralComprobar && tmpCarEuler.Z > -FPI + umbralComprobar)
            {//Del -90º al -180º
                Destruir(Vector3.Zero);
            }                

            // destruido was false on entry to this block, so this flag is set only for an
            // upside-down landing. A car destroyed for being stuck never throws its wheels.
            if(destruido)
                activarDestruccionCoche = true;
        }
        velocidadAnterior = velocidadActualV3;
        
        
        // Debris wheels are updated every frame, including while parked and disabled.
        for (int i = 0; i < listaRuedasDestruibles.Count; i++)
        {
            listaRuedasDestruibles[i].Update(gameTime);
        }

        // The roll angle is tested against all four quadrants. For example, 100° marks quadrant 2
        // and −45° marks quadrant 4, the same as 315°.
        rotVector3Anterior = tmpCarEuler; //almacenamos para poder comprobar si hemos completado los 360.

        //Comprobamos si podemos comprobar si hemos hecho los 360:
        if (EnCuadrante1(tmpCarEuler.Z))
        { haEstadoEnCuadrante1 = true; }
        if (EnCuadrante2(tmpCarEuler.Z))
        { haEstadoEnCuadrante2 = true; }
        if (EnCuadrante3(tmpCarEuler.Z))
        { haEstadoEnCuadrante3 = true; }
        if (EnCuadrante4(tmpCarEuler.Z))
        { haEstadoEnCuadrante4 = true; }


        //Si el coche está en el suelo, ponemos a cero el número de 360 realizados
        if (!EnElAire)
        {
            // Landing resets the roll count, but the quadrant flags stay until the 1.0 window in
            // Update clears them.
            numero360EnElAireEstaVez = 0;
        }

        //Si hemos pasado por todos los cuadrantes incrementamos número de 360 realizados y ponemos a cero los cuadrantes:
        if (haEstadoEnCuadrante1 && haEstadoEnCuadrante2 && haEstadoEnCuadrante3 && haEstadoEnCuadrante4)
        {
            // The flags are cleared on each completed roll, so the next roll has to pass through
            // all four quadrants again.
            haEstadoEnCuadrante1 = false;
            haEstadoEnCuadrante2 = false;
            haEstadoEnCuadrante3 = false;
            haEstadoEnCuadrante4 = false;
            numero360EnElAireEstaVez++;
                     
            // The first five rolls show x1 to x5. Any later roll repeats x5.
            switch(numero360EnElAireEstaVez)
            {
                case 1: dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_x1); break;
                case 2: dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_x2); break;
                case 3: dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_x3); break;
                case 4: dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_x4); break;
                case 5: dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_x5); break;
                default: dBase.manejadorOnomatopeya.EnableInDefaultPosition(cOnomatopeyaIndividual.cTipo.o_x5); break;
            }
        }
    }

    private bool EnCuadrante1(float rotacionCoche)
    {
        // Quadrant 1 is [0°, 90°), or the equivalent [−360°, −270°) for negative angles.
        return (RadianToGrad(rotacionCoche) >= 0 && RadianToGrad(rotacionCoche) < 90)
            || (RadianToGrad(rotacionCoche) >= -360 && RadianToGrad(rotacionCoche) < -270);
    }
    private bool EnCuadrante2(float rotacionCoche)
    {
        // Quadrant 2 is [90°, 180°), or [−270°, −180°).
        return (RadianToGrad(rotacionCoche) >= 90 && RadianToGrad(rotacionCoche) < 180)
            || (RadianToGrad(rotacionCoche) >= -270 && RadianToGrad(rotacionCoche) < -180);
    }
    private bool EnCuadrante3(float rotacionCoche)
    {
        // Quadrant 3 is [180°, 270°), or [−180°, −90°).
        return (RadianToGrad(rotacionCoche) >= 180 && RadianToGrad(rotacionCoche) < 270)
            || (RadianToGrad(rotacionCoche) >= -180 && RadianToGrad(rotacionCoche) < -90);
    }
    private bool EnCuadrante4(float rotacionCoche)
    {
        // Quadrant 4 is [270°, 360°), or [−90°, 0°).
        return (RadianToGrad(rotacionCoche) >= 270 && RadianToGrad(rotacionCoche) < 360)
            || (RadianToGrad(rotacionCoche) >= -90 && RadianToGrad(rotacionCoche) < 0);
    }

    /// <summary>
    /// Applies speed arrows and terrain stains, on the ground only. An arrow within 25 units rearms
    /// the 1.3 arrow turbo. The first stain within 10 units marks the car as on a stain. If the
    /// stain timer is idle it starts a 2π spin, sets X to 30, runs the 1.5 timer and plays the skid
    /// sound. Any stain state then caps X at 20, so the 30 is reduced to 20 in the same call.
    /// </summary>
    private void ProcesarEfectoDeManchasYFlechasVelocidadDeTerrenoSobreCoche()
    {
        if (!EnElAire)
        {
            //Si nos acercamos lo suficiente a las flechas de velocidad, forzamos la accionTurboPorFlecha:
            for (int i = 0; i < dBase.listaFlechasVelocidad.Count; i++)
            {
                // Every arrow in range reloads the timer, so staying near one keeps the turbo
                // running.
                if (Vector3.Distance(dBase.listaFlechasVelocidad[i].Position, Position) < 25)
                {
                    temporizadorAccionTurboPorFlecha.ActualTime = 1.3f;
                    //cooldown entre el comienzo del turbo y la posibilidad de usar el turbo de nuevo
                }
            }

            //Manchas de velocidad: comparamos con los autos actuales, si pasamos por encima:
            for (int i = 0; i < dBase.listaManchasTerreno.Count; i++)
            {
                if (Vector3.Distance(dBase.listaManchasTerreno[i].Position, Position) < 10)
                {
                    estamosEnUnaMancha = true;
                    if (temporizadorPorManchaTerrenoPisada.GetZero())
                    {
                        rotY = MathHelper.TwoPi;
                        velocidadActual.X = 30.0f;
                        temporizadorPorManchaTerrenoPisada.ActualTime = 1.5f;
                        sonidoManchaDerrape.Play();
                    }
                    // Setting the index past any list size ends the loop after the first stain
                    // hit.
                    i = 999999; //Forzamos salida del bucle
                }
            }
            // The stain effect lasts as long as its timer, even after the car has left the stain.
            if (!temporizadorPorManchaTerrenoPisada.GetZero())
            {
                estamosEnUnaMancha = true;
                temporizadorForzarVELOCIDAD_SUPER_MINIMA.ActualTime = TIEMPO_EN_VELOCIDAD_SUPER_MINIMA;
            }

            //Si estamos en una mancha de terreno, nuestra velocidad se limita
            if (estamosEnUnaMancha && velocidadActual.X > VELOCIDAD_SUPER_MINIMA)
            {
                velocidadActual.X = VELOCIDAD_SUPER_MINIMA;
            }
        }
    }

    /// <summary>
    /// Positions the avatar from the car's local world matrix plus the model's seat offset, then
    /// draws it. It does not depend on Update having run.
    /// </summary>
    public void DrawAvatarConduciendo(GameTime gameTime, Camera Camera)
    {
        avatarConduciendo.Update(gameTime, Camera, carObject.localWorld, offsetAvatarEnCoche);
        avatarConduciendo.Draw();
    }

    void LoadCar()
    {
        // The physics car is built with the coche_1/A mesh and the shared wheel model. The last
        // argument scales the physics gravity magnitude by 0.8.
        carObject = new CarObject(dBase.game,
            dBase.game.Content.Load<Model>(@"Mesh/Coches/coche_1/A/coche"),
            dBase.game.Content.Load<Model>(@"Mesh/Otros/wheel"),
            true, true, 0.0f, 0, 0, 2, .2f, .6f, 0.00f, 0.45f, 0.30f, numRays, 130.0f, 0.8f * dBase.manejadorFisica.Gravity.Length());

        // The physics object is not drawn, because the Entity meshes in listaEntidadesCar are what
        // gets rendered.
        carObject.drawable = false;
    }

    void PasarAVeloz()
    {
        //Ajuste de dos matrices:
        offsetAvatarEnCoche = 0.0f;
        // Wheel positions in chassis space, with radius 0.6 on wheels 1 and 3 and 0.4 on wheels 2
        // and 4. SetupDefaultWheels rebuilds the physics wheels from these values.
        Vector3 carWheel1ConstLocation = new Vector3(-1.4f, 0.05f, -1.5f);  // left-front
        Vector3 carWheel2ConstLocation = new Vector3(1.5f, 0.05f, -1.2f);  // right-front
        Vector3 carWheel3ConstLocation = new Vector3(-1.4f, 0.05f, 1.5f);  // left-rear
        Vector3 carWheel4ConstLocation = new Vector3(1.5f, 0.05f, 1.2f);  // right-rear
        wheelRadius1 = 0.6f;
        wheelRadius2 = 0.4f;
        wheelRadius3 = 0.6f;
        wheelRadius4 = 0.4f;
        carObject.Car.SetupDefaultWheels(false, carWheel1ConstLocation, carWheel2ConstLocation, carWheel3ConstLocation,
            carWheel4ConstLocation, wheelRadius1, wheelRadius2, wheelRadius3, wheelRadius4);        
    }

    void PasarAPesado()
    {
         //Ajuste de dos matrices:
        offsetAvatarEnCoche = 0.2f;
        // Heavy layout: wheels at the ground plane (Y 0) and all radii 0.6. The avatar sits 0.2
        // higher.
        Vector3 carWheel1ConstLocation = new Vector3(-1.4f, 0.0f, -1.5f);  // left-front
        Vector3 carWheel2ConstLocation = new Vector3(1.5f, 0.0f, -1.5f);  // right-front
        Vector3 carWheel3ConstLocation = new Vector3(-1.4f, 0.0f, 1.5f);  // left-rear
        Vector3 carWheel4ConstLocation = new Vector3(1.5f, 0.0f, 1.5f);  // right-rear
        wheelRadius1 = 0.6f;
        wheelRadius2 = 0.6f;
        wheelRadius3 = 0.6f;
        wheelRadius4 = 0.6f;
        carObject.Car.SetupDefaultWheels(false, carWheel1ConstLocation, carWheel2ConstLocation, carWheel3ConstLocation,
            carWheel4ConstLocation, wheelRadius1, wheelRadius2, wheelRadius3, wheelRadius4);
    }

    void PasarAManejable()
    {
         //Ajuste de dos matrices:
        offsetAvatarEnCoche = 0.2f;
        // Handling layout: wheels at X −1.2 and 2.6 with all radii 0.5.
        Vector3 carWheel1ConstLocation = new Vector3(-1.2f, 0.05f, -1.2f);  // left-front
        Vector3 carWheel2ConstLocation = new Vector3(2.6f, 0.05f, -1.2f);  // right-front
        Vector3 carWheel3ConstLocation = new Vector3(-1.2f, 0.05f, 1.2f);  // left-rear
        Vector3 carWheel4ConstLocation = new Vector3(2.6f, 0.05f, 1.2f);  // right-rear
        wheelRadius1 = 0.5f;
        wheelRadius2 = 0.5f;
        wheelRadius3 = 0.5f;
        wheelRadius4 = 0.5f;
        carObject.Car.SetupDefaultWheels(false, carWheel1ConstLocation, carWheel2ConstLocation, carWheel3ConstLocation,
            carWheel4ConstLocation, wheelRadius1, wheelRadius2, wheelRadius3, wheelRadius4);
    }

    void PasarAClasico()
    {
         //Ajuste de dos matrices:
        offsetAvatarEnCoche = 0.2f;
        // Classic layout: wheels at X −1.3 and 1.9 with all radii 0.4.
        Vector3 carWheel1ConstLocation = new Vector3(-1.3f, 0.05f, -1.2f);  // left-front =RUEDA GRANDE
        Vector3 carWheel2ConstLocation = new Vector3(1.9f, 0.05f, -1.2f);  // right-front =RUEDA GRANDE
        Vector3 carWheel3ConstLocation = new Vector3(-1.3f, 0.05f, 1.2f);  // left-rear =RUEDA PEQUEÑA
        Vector3 carWheel4ConstLocation = new Vector3(1.9f, 0.05f, 1.2f);  // right-rear =RUEDA PEQUEÑA
        wheelRadius1 = 0.4f;
        wheelRadius2 = 0.4f;
        wheelRadius3 = 0.4f;
        wheelRadius4 = 0.4f;
        carObject.Car.SetupDefaultWheels(false, carWheel1ConstLocation, carWheel2ConstLocation, carWheel3ConstLocation,
            carWheel4ConstLocation, wheelRadius1, wheelRadius2, wheelRadius3, wheelRadius4);
    }

    void PasarACohete()
    {
        //Ajuste de dos matrices:
        offsetAvatarEnCoche = 1.0f;
        // Same wheel layout as PasarAVeloz but with a 1.0 avatar offset. The wheels are still
        // simulated although their meshes are hidden.
        Vector3 carWheel1ConstLocation = new Vector3(-1.4f, 0.05f, -1.5f);  // left-front
        Vector3 carWheel2ConstLocation = new Vector3(1.5f, 0.05f, -1.2f);  // right-front
        Vector3 carWheel3ConstLocation = new Vector3(-1.4f, 0.05f, 1.5f);  // left-rear
        Vector3 carWheel4ConstLocation = new Vector3(1.5f, 0.05f, 1.2f);  // right-rear
        wheelRadius1 = 0.6f;
        wheelRadius2 = 0.4f;
        wheelRadius3 = 0.6f;
        wheelRadius4 = 0.4f;
        carObject.Car.SetupDefaultWheels(false, carWheel1ConstLocation, carWheel2ConstLocation, carWheel3ConstLocation,
            carWheel4ConstLocation, wheelRadius1, wheelRadius2, wheelRadius3, wheelRadius4);
    }


    /// <summary>
    /// True in the air, on the start line or when destroyed.
    /// </summary>
    public bool EnMomentoDestacado
    { get { return (EnElAire || cocheEnLineaDeSalida || destruido); } }
    public bool EnLineaDeSalida
    { get { return cocheEnLineaDeSalida; } set { cocheEnLineaDeSalida = value; } }
    /// <summary>
    /// Airborne means the physics car reports no wheel touching the floor.
    /// </summary>
    public bool EnElAire { get { return (carObject.Car.NumWheelsOnFloor == 0); } }
    public Vector3 PosicionTerreno { get { return posicionTerreno; } }
    /// <summary>
    /// Reads posicionTerreno from the last terrain ray, so it lags by up to a frame.
    /// </summary>
    public float AlturaCocheRespectoATerreno { get { return Position.Y - posicionTerreno.Y; } }

    /// <summary>
    /// Filters the terrain segment test so that only skins named "terreno" can be hit, which keeps
    /// the car's own skin and other objects out of the result.
    /// </summary>
    private class ImmovableSkinPredicate : CollisionSkinPredicate1
    {
        public override bool ConsiderSkin(CollisionSkin skin0)
        {
            if(skin0.name == "terreno")
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Quadrant-aware arctangent of Y/X. X&gt;0 returns atan directly. X&lt;0 adds π when Y&gt;0
    /// and subtracts π otherwise: X=−1, Y=1 gives −π/4+π=3π/4.
    /// </summary>
    public static float ArcTanAngle(float X, float Y)
    {
        if (X == 0) // 1/2*pi oder -1/2*pi (entspricht +90o oder -90o)
        { if (Y == 1) return MathHelper.PiOver2; else return -MathHelper.PiOver2; }
        if (X > 0) return (Single)Math.Atan(Y / X); // -1/2*pi < arctan(y/x) < 1/2*pi (entspricht -90 < arctan < 90)
        if (X < 0)
        {  // 1/2*pi < arctan(y/x) < 3/2*pi (entspricht 90 < arctan < 270)         
            if (Y > 0) return ((Single)Math.Atan(Y / X) + FPI);
            else return ((Single)Math.Atan(Y / X) - FPI);
        }
        return 0.0f;
    }

    /// <summary>
    /// Returns pitch in X, from the arcsine of the normalized direction's height, and yaw in Y. Z
    /// stays 0. Looking along Forward (0, 0, −1) gives pitch 0 and ArcTanAngle(1, 0), which is yaw
    /// 0.
    /// </summary>
    public static Vector3 AngleTo(Vector3 from, Vector3 location)
    {
        Vector3 angle;

        angle = new Vector3();

        //Vektor berechnen: (Differenz der Positionen)
        Vector3 v3 = Vector3.Normalize(location - from);

        angle.X = (float)Math.Asin(v3.Y);
        angle.Y = ArcTanAngle(-v3.Z, -v3.X); // Drehung um Y berechnen.

        return angle;
    }

    /// <summary>
    /// Converts a rotation to pitch, yaw and roll by rotating the Forward and Up vectors. Pitch and
    /// yaw come from Forward through AngleTo. Roll comes from Up after undoing the yaw and pitch.
    /// At exactly ±π/2 pitch, roll is set to 0 and yaw is taken from Up instead. The identity
    /// rotation gives (0, 0, 0).
    /// </summary>
    public static Vector3 QuaternionToEuler(Quaternion rotation)
    {
        Vector3 returnVal;

        returnVal = new Vector3();

        //ein Fahrzeug kann drehen oder neigen
        Vector3 forward = Vector3.Transform(Vector3.Forward, rotation);
        Vector3 up = Vector3.Transform(Vector3.Up, rotation);


        //FÜR DIE CONSOLE BERECHNEN WIR:
        //1.: X-Rot mittels ASIN aus Forward und Subtraktion von Up und Down Vektoren berechnen
        //wir müssen die drehung um das y nicht wissen, darum machen wir es zuerst rückgängig:
        returnVal = AngleTo(Vector3.Zero, forward);//returnVal enthält nun X- und Y-Rotation
        //mit Up-Vektor Zsp. Z-Rot mittels ARCTAN und
        // 2.: Gimbal lock abfangen !
        if (returnVal.X == MathHelper.PiOver2)//es besteht gimbal lock (sonst arcsin Error), dann wird z-rot direkt berechnet

        { returnVal.Y = ArcTanAngle(up.Z, up.X); returnVal.Z = (0); } //berechne Y rot mittels arctan
        else
        {
            if (returnVal.X == -MathHelper.PiOver2)//es wird hier gimbal lock gesucht, da ohne solches berechnet wird
            { returnVal.Y = ArcTanAngle(-up.Z, -up.X); returnVal.Z = (0); }
            else // es gibts kein gimbal lock, dann berechne z-rot durch teilweise 'verdrehung' des Up-Vektors
            {
                // Undoing yaw first and then pitch leaves only the roll in the Up vector.
                up = Vector3.Transform(up, Matrix.CreateRotationY(-returnVal.Y)); //drehe up-vektor um berechnete y-Achse zurück vorher
                up = Vector3.Transform(up, Matrix.CreateRotationX(-returnVal.X));
                //drehe nun up-vektor um berechnete x-Achse zurück und vergleich mit service-Ebenen RTS-up-vektor //rot-z berechnen
                returnVal.Z = ArcTanAngle(up.Y, -up.X);
            }
        }

        return returnVal;
    }

    /// <summary>
    /// Reads the position from carObject.PhysicsBody rather than Car.Chassis.Body, which most of
    /// the other members use.
    /// </summary>
    public Vector3 Position { get { return carObject.PhysicsBody.Position; } }

    #region Gestión de estados
    /// <summary>
    /// Enables Update's driving logic and wakes the physics body.
    /// </summary>
    public void Activate()
    {
        active = true;                
        carObject.PhysicsBody.SetActive();
    }

    /// <summary>
    /// Stops the driving logic, puts the physics body to sleep and hides every smoke system. The
    /// position is left as it is.
    /// </summary>
    public void Desactivate()
    {
        active = false;
        carObject.PhysicsBody.SetInactive();
        DesactivateParticles();
    }

    private void DesactivateParticles()
    {
        for (int i = 0; i < listaHumoRuedasCoche.Count; i++)
        {
            listaHumoRuedasCoche[i].Enabled = false;
        }
        humoCocheTurboManual.Enabled = false;
        humoCocheTurboPorFlecha.Enabled = false;
        humoCocheDestruido.Enabled = false;
        humoCohete.Enabled = false;
    }

    /// <summary>
    /// Parks the chassis far below and behind the track before deactivating it.
    /// </summary>
    public void DesactivateTotal()
    {
        carObject.Car.Chassis.Body.MoveTo(new Vector3(-100000.0f, -10000.0f, 0.0f), Matrix.Identity);
        Desactivate();
    }

    #endregion

    /// <summary>
    /// Live physics velocity. GestionarVelocidad uses it to detect a stuck car.
    /// </summary>
    public Vector3 Velocidad { get { return carObject.Car.Chassis.Body.Velocity; } }

    
    #region Para mantener el coche por encima del terreno:
    private void ProtegerCocheParaQueNoAtravieseElTerreno()
    {
        // The ray starts 1000 above the car and keeps the constructor's downward delta, so it
        // finds terrain even when the car has sunk below it.
        rayoParaDetectarTerreno.Origin = Position + new Vector3(0, 1000, 0);

        dBase.manejadorFisica.CollisionSystem.SegmentIntersect(out distanciaEntreCocheYTerreno, out skinTerreno, out posicionTerreno, out normalTerreno, rayoParaDetectarTerreno, predicadoParaDetectarTerreno);

        // Height above the terrain hit point. It is recomputed every active frame, so it holds the
        // current height rather than a peak.
        ultimoSaltoRealizado = Position.Y - posicionTerreno.Y;
    }
    #endregion
}
