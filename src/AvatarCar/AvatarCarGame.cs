using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using JigLibX.Geometry;

namespace AvatarCar
{
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        #region Variables para musicas y sonidos

        //  las musicas de carrera (en forma de lista para ir ordenarlas aleatoriamente y en forma de cola de List)
        List<cSound> listaMusicasCarrera = new List<cSound>();

        float volumenMusicas = 1;
        #endregion

        #region Variables para manejar menus

        float tiempoEntreAccionesDeMenus = 0.25f;//con esto asgino 0.25 segundos de delay entre accion y accion
        cTimer temporizadorEntreAccionesDeMenus = new cTimer();
        //  las listas de escenarios 2D dibujados durante el menú y el acompañamiento
        //      LetrasDificultad
        List<cObject2D> listaFondosDificultad = new List<cObject2D>();
        //      Demás opciones
        List<cObject2D> listaFondosOpcion = new List<cObject2D>();
        List<cSpline> listaSplinesFondosOpcion = new List<cSpline>();
        //      Letras de Insane
        List<cObject2D> listaFondosLetrasInsane = new List<cObject2D>();
        //      HUD
        Vector2 posCocheHUD = Vector2.Zero;
        //      summary
        cTimer temporizadorParaDejarHacerPurchase = new cTimer();
        cTimer temporizadorEntreCaracteresTextoResumen = new cTimer();
        //      Selección de coches
        Vector2 escalaFondosCocheSinSeleccionar = new Vector2(100, 100);
        Vector2 escalaFondosCocheSeleccionados = new Vector2(120, 120);
        List<cObject2D> listaFondosCoche = new List<cObject2D>();
        List<cObject2D> listaCandadosFondoCoche = new List<cObject2D>();
        List<cSpline> listaSplinesFondosCoche = new List<cSpline>();
        //      Selección de escenarios
        Vector2 escalaFondosEscenarioSinSeleccionar = new Vector2(120, 120);
        Vector2 escalaFondosEscenarioSeleccionados = new Vector2(150, 150);
        List<cObject2D> listaFondosEscenario = new List<cObject2D>();
        List<cObject2D> listaFondosEscenarioInsane = new List<cObject2D>();
        List<cObject2D> listaCandadosFondosEscenario = new List<cObject2D>();
        List<cSpline> listaSplinesFondosEscenario = new List<cSpline>();
        //  para las animaciones de los estados
        cTimer temporizadorParpadeoAvisoAcrobacia = new cTimer();
        #endregion

        #region Variables comunes (son los datos que recupero de la base de datos para lanzar la carrera y mostrar las highscores)
        //  Nombre de los escenarios
        List<string> listaNombrePistas = new List<string>();
        #endregion

        #region Variables de Camara
        //y esto me sirve para darle a la camara las posiciones HARDCODEADAS de pausa
        cTimer temporizadorEresUnGuest = new cTimer();
        List<Vector3> cameraDesiredPositionOffsetNormal = new List<Vector3>();
        List<Vector3> cameraLookAtOffsetNormal = new List<Vector3>();

        List<Vector3> cameraDesiredPositionOffsetEnElAire = new List<Vector3>();
        List<Vector3> cameraLookAtOffsetEnElAire = new List<Vector3>();
        #endregion

        #region Variables de Guardado de Informacion
        //esto es para saber si ha cargado la partida guardada en el disco duro
        bool GameLoadRequested = true;
        //esto es el archivo a controlar
        string dataFileName = "InsaneData.sav";
        //este temporizadorEntreCargas me sirve para dejar el aparato guardar los datos, si yo hago los set en cada frame no le daría tiempo a hacer el save
        cTimer temporizadorEntreCargas = new cTimer();
        float tiempoEntreCargas = 0.3f;
        #endregion

        #region Listas para generar niveles de forma aleatoria

        List<cDefinicionSeccionNivel> listaDefinicionesSeccionNivel = new List<cDefinicionSeccionNivel>();
        //contiene toda la declaracion de objetos, y en ultima instancia la posicion, que se ira construyendo sobre la marcha

        List<cObstaculo> listaObstaculos = new List<cObstaculo>();
        //contiene las distintas opciones de obstaculos, en funcion de la dificultad, existen:
        //  cBurrito
        //  cPilonA
        //  cPilonB
        //  cPilonC
        //  cTaxi
        //  cPatreon
        //  cCubo
        //  cGrua
        //  cTriangulo

        //escenarios de carrera
        int numEscenariosDesbloqueadosActualmente = 1;//en principio, estará el primer escenario desbloqueado (es dond empieza la carrera)
        List<Entity> listaEscenariosBase = new List<Entity>();//contiene la geometria entera del escenario(no confundir con la de fisica)
        List<Entity> listaEscenariosVegetacion = new List<Entity>();//contiene la geometria de los arboles
        List<Entity> listaEscenariosDecoracionCercana = new List<Entity>();//contiene la geometria de la decoración estática cercana
        List<Entity> listaEscenariosDecoracionLejana = new List<Entity>();//contiene la geometria de la decoración estática lejana
        List<Vector3> listaOffsetsAguaEnEscenarios = new List<Vector3>();//este siempre le dejo 1000 metros arriba de la posición del coche (eje Up)

        //probabilidades de aparicion de obstaculos (son en 0.01%, asi que da margen para muchos escenarios posibles)
        //esto dice la probabilidad de ver un item dependeindo de la dificultad y el numero de corredor
        //yo estoy usando en el 3º corredor la decoración estática lejana
        List<cProbabilidadNivel> listaProbabilidadesNivel = new List<cProbabilidadNivel>();
        List<float> listaIluminacionesPista = new List<float>();

        //declaración de condiciones para el cambio de Fase (intensidad dependiente)
        List<int> listaTiemposInicialesPistas = new List<int>();
        List<int> listaTiemposMaximosPistas = new List<int>();//el tiempo máximo tambien condiciona el fin de la partida, porque al acabarse el tiempo se pasa al estado igual a timeout
        #endregion

        #region Escenarios y Letras Especiales para modo Insane

        //contiene la geometria entera del escenario survivor(no confundir con la de fisica), que aparece tan solo cuando estás en el
        //además aparece mientras juegas el modo dificil, siempre el escenario 3, por lo que puedes ver la transicion
        List<Entity> listaEscenarioSurvivorBase = new List<Entity>();
        List<Entity> listaEscenarioSurvivorDecoracion = new List<Entity>();

        //esto es el efecto de las letras dentro de la selección de escenarios
        List<Particle3DSample.HumoEstrelladoLetras> listaHumoEstrelladoLetras = new List<Particle3DSample.HumoEstrelladoLetras>();
        List<Entity> listaLetrasInsane = new List<Entity>();
        //la posición inicial de estas partículas
        List<Vector3> listaPosicionesLetrasInsane = new List<Vector3>();

        //durante la carrera, cada vez que se destruye un objetivo superior se destella mucho dinero sobre el player
        List<Particle3DSample.HumoEstrelladoEstrellas> listaHumoEstrelladoEstrellas = new List<Particle3DSample.HumoEstrelladoEstrellas>();
        List<Entity> listaEstrellas = new List<Entity>();
        //la posición inicial de estas partículas
        List<Vector3> listaPosicionesEstrellasEnRace = new List<Vector3>();
        #endregion

        float velocidadActualizacionIluminacion = 0.1f;
        Segment rayoParaDetectarTerreno = new Segment(Vector3.Up * 1000, Vector3.Down * 10000);
        AvatarCar.ImmovableSkinPredicate predicadoParaDetectarTerreno = new AvatarCar.ImmovableSkinPredicate();
        
        int numCochesDesbloqueadosActualmente = 1;//estará inicialmente igual a la constante, que siempre será 1

        cFrameRateCounter frameRateCounter = new cFrameRateCounter();

        #region Estados
        cEstadosJuego estadosJuego = cEstadosJuego.menu;
        #endregion

        #region Estados del protagonista
        cTimer temporizadorParpadeoPressStart = new cTimer();
        cTimer temporizadorLogoGarvovik = new cTimer();

        cTimer temporizadorActivarMensajeLockedInTrial = new cTimer();
        #endregion

        //controladores de entrada
        KeyboardState keyNeutralState = new KeyboardState();
        GamePadState gamepadNeutralState = new GamePadState();

        //esto es lo que asigno e iniciaizo para poder usar RenderTargets para las tecnologias de reflexiones, sombras y bloom
        //Tamaño Shadowmap
        int calidadShadowRenderTarget = 4096;
        int calidadShadowDepthBuffer = 4096;
        //Vectores de luz
        Vector3 lightDir = new Vector3(0.5f, 0.5f, 0.5f);

        //este ultimo elemento es la camara PARA DIBUJAR con BOX, porque coge los 4 planos de la camara tal cual, todo lo que no caiga
        //dentro del rectangulo que forman dichos planos, se dejara de dibujar (en forma de poligono pq box no tiene seguridads, la usa para
        //acelerar el cómputo del descarte, en algún momento pondré el poligono del frustrum/rectangulo, vete a saber)
        private BoundingFrustum cameraFrustum = new BoundingFrustum(Matrix.Identity);

        #region Inputs
        cTimer temporizadorEntreCambioDeEstereoFactor = new cTimer();
        cTimer temporizadorEntreCambioDeBloom = new cTimer();

        cTimer temporizadorEntreEstados = new cTimer();

        cTimer temporizadorEnTimeOut = new cTimer();
        cTimer temporizadorEnCocheDestruido = new cTimer();
        cTimer temporizadorEnPreResumen = new cTimer();

        float tiempoEnPreResumen = 0.5f;
        #endregion

        public AvatarCar()
        {
            graphics = new GraphicsDeviceManager(this);

            this.Content.RootDirectory = "Content";

            IsFixedTimeStep = true;

            dBase = new cBase(this);

            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }


        private void UpdateHighscores(GameTime gameTime)
        {
            if (fondoHighscores.Position.X < 1024)
            {
                if (temporizadorEntreAccionesDeMenus.GetZero())
                {
                    if (gamepadLastState.ThumbSticks.Left.X < 0)
                    {
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        
                        sonidoCambioSeleccion.RestartAndPlay();

                        dBase.indicePaginaHigscoreActual--;
                        if (dBase.indicePaginaHigscoreActual < 0)
                        {
                            dBase.indicePaginaHigscoreActual = (int)cBase.cDificultad.Insane;
                        }
                    }
                }

                if (temporizadorEntreAccionesDeMenus.GetZero())
                {
                    if (gamepadLastState.ThumbSticks.Left.X > 0 || keyLastState.IsKeyDown(Keys.Tab))
                    {
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        
                        sonidoCambioSeleccion.RestartAndPlay();

                        dBase.indicePaginaHigscoreActual++;
                        if (dBase.indicePaginaHigscoreActual > (int)cBase.cDificultad.Insane)
                        {
                            dBase.indicePaginaHigscoreActual = 0;
                        }
                    }
                }

                manejadorDeTextoHighscoresA.Position = new Vector2(fondoHighscores.Position.X + 100 - 512, -160);
                manejadorDeTextoHighscoresB.Position = new Vector2(fondoHighscores.Position.X + 600 - 512, -160);

                manejadorDeTextoHighscoresA.Text = "Difficulty: " + ((cBase.cDificultad)dBase.indicePaginaHigscoreActual).ToString() + "\n" + "\n";
                manejadorDeTextoHighscoresB.Text = "\n";

                //aqui pongo el rato de margen entre "hawai" y "New York - Day"
                for (int i = 0; i < 4; i++)
                {
                    manejadorDeTextoHighscoresA.Text += listaNombrePistas[i] + ": Local..." + dBase.numPuntosHigscoreLocalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() +
                        " - Global..." + dBase.numPuntosHigscoreGlobalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() + "\n";
                }
                manejadorDeTextoHighscoresA.Text += "\n";
                for (int i = 4; i < 8; i++)
                {
                    manejadorDeTextoHighscoresA.Text += listaNombrePistas[i] + ": Local..." + dBase.numPuntosHigscoreLocalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() +
                        " - Global..." + dBase.numPuntosHigscoreGlobalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() + "\n";
                }
                manejadorDeTextoHighscoresA.Text += "\n";
                for (int i = 8; i < 12; i++)
                {
                    manejadorDeTextoHighscoresA.Text += listaNombrePistas[i] + ": Local..." + dBase.numPuntosHigscoreLocalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() +
                        " - Global..." + dBase.numPuntosHigscoreGlobalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() + "\n";
                }
                manejadorDeTextoHighscoresA.Text += "\n";
                for (int i = 12; i < 13; i++)
                {
                    manejadorDeTextoHighscoresA.Text += listaNombrePistas[i] + ": Local..." + dBase.numPuntosHigscoreLocalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() +
                        " - Global..." + dBase.numPuntosHigscoreGlobalPorPista[i, dBase.indicePaginaHigscoreActual].ToString() + "\n";
                }

                int numPuntosTotalLocal = 0, numPuntosTotalGlobal = 0;
                for (int i = 0; i < 13; i++)
                {
                    numPuntosTotalLocal += dBase.numPuntosHigscoreLocalPorPista[i, dBase.indicePaginaHigscoreActual];
                    numPuntosTotalGlobal += dBase.numPuntosHigscoreGlobalPorPista[i, dBase.indicePaginaHigscoreActual];
                }

                manejadorDeTextoHighscoresB.Text += "Largest distance..." + (dBase.distanciaMasLargaRecorrida).ToString() + "\n";
                manejadorDeTextoHighscoresB.Text += "Largest jump..." + (dBase.saltoMasAltoRealizado / 6f).ToString() + "\n";//lo divido entre seis, porque realmente 6 metros son 1
                manejadorDeTextoHighscoresB.Text += "Local Acumulated points..." + numPuntosTotalLocal.ToString() + "\n";
                manejadorDeTextoHighscoresB.Text += "Global Acumulated points..." + numPuntosTotalGlobal.ToString() + "\n";
            }
        }

        private void LoadCamera()
        {
            #region setteo de las cameraDesiredPositionOffsetNormal
            cameraDesiredPositionOffsetNormal.Add(new Vector3(20.0f, 8f, -20.0f));         // 0º posición normal
            cameraLookAtOffsetNormal.Add(new Vector3(0f, 1.5f, 20.0f));

            cameraDesiredPositionOffsetNormal.Add(new Vector3(20.0f, 8f, -20.0f));         // 1º posición normal
            cameraLookAtOffsetNormal.Add(new Vector3(0f, 1.5f, 20.0f));

            cameraDesiredPositionOffsetNormal.Add(new Vector3(20.0f, 8f, -20.0f));         // 2º posición normal
            cameraLookAtOffsetNormal.Add(new Vector3(0f, 1.5f, 20.0f));

            cameraDesiredPositionOffsetNormal.Add(new Vector3(40.0f, 8f, 0));            // 3º posición normal
            cameraLookAtOffsetNormal.Add(new Vector3(0f, 1.5f, 20.0f));

            cameraDesiredPositionOffsetNormal.Add(new Vector3(40.0f, 8f, 0));            // 4º posición normal
            cameraLookAtOffsetNormal.Add(new Vector3(0f, 1.5f, 20.0f));
            #endregion

            #region setteo de las cameraPositionOffsetToAir
            cameraDesiredPositionOffsetEnElAire.Add(new Vector3(20.0f, 8f, -20.0f));        // 0º posición en el Aire
            cameraLookAtOffsetEnElAire.Add(new Vector3(0, 1.5f, 20.0f));

            cameraDesiredPositionOffsetEnElAire.Add(new Vector3(20.0f, 8f, -20.0f));        // 1º posición en el Aire
            cameraLookAtOffsetEnElAire.Add(new Vector3(0, 1.5f, 20.0f));

            cameraDesiredPositionOffsetEnElAire.Add(new Vector3(20.0f, 8f, -20.0f));        // 2º posición en el Aire
            cameraLookAtOffsetEnElAire.Add(new Vector3(0, 1.5f, 20.0f));

            cameraDesiredPositionOffsetEnElAire.Add(new Vector3(25.0f, 14, 10f));           // 3º posición en el Aire
            cameraLookAtOffsetEnElAire.Add(new Vector3(-25, -2.5f, 20.0f));

            cameraDesiredPositionOffsetEnElAire.Add(new Vector3(25.0f, 14, 10f));           // 4º posición en el Aire
            cameraLookAtOffsetEnElAire.Add(new Vector3(-25, -2.5f, 20.0f));
            #endregion

            Camera = new ChaseCamera();

            Camera.Position = new Vector3(0, 4, 0);

            Camera.DesiredPositionOffset = cameraDesiredPositionOffsetNormal[(int)dBase.dificultad];
            Camera.LookAtOffset = cameraLookAtOffsetNormal[(int)dBase.dificultad];

            //generalistas para la camara Normal
            splineCameraPosition = new cSpline();
            splineCameraPosition.AddPoint(cameraDesiredPositionOffsetNormal[(int)dBase.dificultad], false);
            splineCameraPosition.AddPoint(cameraDesiredPositionOffsetNormal[(int)dBase.dificultad], true);

            splineCameraLookAt = new cSpline();
            splineCameraLookAt.AddPoint(cameraLookAtOffsetNormal[(int)dBase.dificultad], false);
            splineCameraLookAt.AddPoint(cameraLookAtOffsetNormal[(int)dBase.dificultad], true);

            //splines para la camara convulsionada en la linea de salida
            float amplitudConvulsion = 0.30f;
            splineConvulsionCamera = new cSpline();
            splineConvulsionCamera.AddPoint(new Vector3(0, 0, 0), false);
            splineConvulsionCamera.AddPoint(new Vector3(amplitudConvulsion, amplitudConvulsion, amplitudConvulsion), false);
            splineConvulsionCamera.AddPoint(new Vector3(amplitudConvulsion, -amplitudConvulsion, amplitudConvulsion), false);
            splineConvulsionCamera.AddPoint(new Vector3(amplitudConvulsion, amplitudConvulsion, -amplitudConvulsion), false);
            splineConvulsionCamera.AddPoint(new Vector3(-amplitudConvulsion, amplitudConvulsion, amplitudConvulsion), false);
            splineConvulsionCamera.AddPoint(new Vector3(0, 0, 0), true);

            Camera.Reset();

            // Setup Shadowmap camera
            staticCamera = new StaticCamera(dBase.pp.BackBufferWidth, dBase.pp.BackBufferHeight);
            staticCamera.Position = new Vector3(0, 3.2f, 0.1f);
            staticCamera.LookAt = new Vector3(0, 0, 0);
        }

        private void UpdateCamera(GameTime gameTime)
        {
            #region posición y punto mirado de la camara

            //limpio el spline de realeve (pq en realidad quiero que la camara en este estado se mueva respecto al coche y no es (desde su posición actual a la del coche))
            splineCameraPosition.Clear();
            //reseteo el spline
            splineCameraPosition.Restart();
            //le asgino la posicion inicial
            splineCameraPosition.AddPoint(Camera.DesiredPositionOffset, false);
            //y al final, en función de si el coche toca el suelo o no le mando a una posición u otra preestablecida
            if (cocheActual.EnMomentoDestacado)
            {
                splineCameraPosition.AddPoint(cameraDesiredPositionOffsetEnElAire[(int)dBase.dificultad], true);
            }
            else
            {
                splineCameraPosition.AddPoint(cameraDesiredPositionOffsetNormal[(int)dBase.dificultad], true);
            }

            //limpio el spline de realeve (mismo criterio que el anterior))
            splineCameraLookAt.Clear();
            //reseteo el spline
            splineCameraLookAt.Restart();
            //le asgino la posicion inicial
            splineCameraLookAt.AddPoint(Camera.LookAtOffset, false);
            //y al final, en función de si el coche toca el suelo o no le mando a una posición u otra preestablecida
            if (cocheActual.EnMomentoDestacado)
            {
                splineCameraLookAt.AddPoint(cameraLookAtOffsetEnElAire[(int)dBase.dificultad], true);
                //genial, esto es en el caso de que el coche suba por alguna superrampa en la que le hagan estar en el aire desde antes que atravesara la linea de salida, entonces le hago temblar
                if (cocheActual.EnLineaDeSalida && splineConvulsionCamera.EndState)
                {
                    splineConvulsionCamera.Restart();
                }
            }
            else
            {
                splineCameraLookAt.AddPoint(cameraLookAtOffsetNormal[(int)dBase.dificultad], true);
            }

            //updateo las splines y las sumo a los offsets de posicion y de mirado
            splineCameraPosition.UpdateUntilEnd(2f, gameTime);
            splineCameraLookAt.UpdateUntilEnd(2f, gameTime);

            splineConvulsionCamera.UpdateUntilEnd(2f, gameTime);

            Camera.DesiredPositionOffset = splineCameraPosition.GetActualPoint() + splineConvulsionCamera.GetActualPoint();

            Camera.LookAtOffset = splineCameraLookAt.GetActualPoint() + splineConvulsionCamera.GetActualPoint();
            #endregion

            //y llamo a su método Update
            if (estadosJuego != cEstadosJuego.jugando)
            {
                keyState = keyNeutralState;
                gamepadState = gamepadNeutralState;
            }

            Camera.ChasePosition = cocheActual.Position;
            Camera.ChaseDirection = -Vector3.UnitX;// El vector X mira siempre a dcha
            Camera.Up = Vector3.Up;
            Camera.UpdateChasing(gameTime, cocheActual);

            staticCamera.Update();
        }

        #region Update y Beginrun de AvatarCar
        //con esto cambio la calidad gráfica, el de baja calidad me desaparece casi el sombreado gracias a hacer el bump más sutil (para mundos grandes, sino es mejor poner uno pequeño para que no se vea pixelado)
        private void ActivarGraficosBuenos()
        {
            //estar sincronizado con el monitor me produce una latencia de uno o dos frames
            graphics.SynchronizeWithVerticalRetrace = true;
            //esto es el antialising
            graphics.PreferMultiSampling = true;
            graphics.GraphicsDevice.RenderState.MultiSampleAntiAlias = true;
            graphics.GraphicsDevice.PresentationParameters.MultiSampleType = MultiSampleType.FourSamples;
            graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality = 4;
            //esto es el anisotropico
            GraphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Anisotropic;
            GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Anisotropic;
            GraphicsDevice.SamplerStates[0].MipFilter = TextureFilter.Linear;
            GraphicsDevice.SamplerStates[0].MaxAnisotropy = 16;

            graphics.ApplyChanges();
        }
        private void ActivarGraficosMalos()
        {
            //estar sincronizado con el monitor me produce una latencia de uno o dos frames
            graphics.SynchronizeWithVerticalRetrace = false;
            //esto es el antialising
            graphics.PreferMultiSampling = false;
            graphics.GraphicsDevice.RenderState.MultiSampleAntiAlias = false;
            graphics.GraphicsDevice.PresentationParameters.MultiSampleType = MultiSampleType.None;
            graphics.GraphicsDevice.PresentationParameters.MultiSampleQuality = 0;
            //esto es el anisotropico
            GraphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Linear;
            GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Linear;
            GraphicsDevice.SamplerStates[0].MipFilter = TextureFilter.Linear;
            GraphicsDevice.SamplerStates[0].MaxAnisotropy = 0;

            graphics.ApplyChanges();
        }

        protected override void Initialize()
        {
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            graphics.MinimumVertexShaderProfile = ShaderProfile.VS_2_0;
            graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;

            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;

            ActivarGraficosBuenos();

            base.Initialize();
        }

        public Matrix CameraView
        {
            get { return Camera.ViewMatrix; }
        }

        public Matrix CameraProjection
        {
            get { return Camera.ProjectionMatrix; }
        }

        protected override void UnloadContent()
        {
        }

        private float GetRadians(float degree)
        {
            return (2 * degree * (float)Math.PI) / 360;
        }
        #endregion

        #region Relacionadas con la conservación de puntuaciones

        private void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
        }

        private void DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
        }

        private void ActivarDeviceManager()
        {
            // This component manages various aspects of using a StorageDevice with we're not using that default behavior.
            deviceManager = new StorageDeviceManager(this, dBase.GetIndicePlayer("ActivarDeviceManager"));
            Components.Add(deviceManager);

            deviceManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(DeviceSelectorCanceled);
            deviceManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(DeviceDisconnected);
            // Kick off the process of connecting with a storage device. This prompts the user to select which storage device to use.
            deviceManager.PromptForDevice();
        }

        protected override void OnExiting(Object sender, EventArgs args)
        {
            try
            {
                if(!savedataDisabled && deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected)
                {
                        SaveGameData();
                }
            }
            catch
            {
            }

            base.OnExiting(sender, args);
        }

        /// Read all of the saved game data from the device.
        private void GetSavedData()
        {
            try
            {
                if (!savedataDisabled && deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected)
                {
                    using (StorageContainer container = deviceManager.Device.OpenContainer("AvatarInsaneRace"))
                    {
                        // Get the path of the save game.
                        string filename = Path.Combine(container.Path, dataFileName);

                        // Check to see whether the save exists.
                        if (!File.Exists(filename))
                        {
                            // If the file doesn't exist, don't try and load any data; default values apply.
                            return;
                        }

                        // Open the file.
                        using (FileStream stream = new FileStream(filename, FileMode.Open))
                        {
                            // Read the data from the file.
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                #region lectura del HIGSCORE GLOBAL
                                for (int i = 0; i < 13; ++i)
                                {
                                    for (int j = 0; j < (int)cBase.cDificultad.NUM_TOTAL; ++j)
                                    {
                                        if (deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected) dBase.numPuntosHigscoreGlobalPorPista[i, j] = reader.ReadInt32();
                                    }
                                }
                                if (deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected) dBase.distanciaMasLargaRecorrida = reader.ReadInt32();
                                if (deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected) dBase.saltoMasAltoRealizado = reader.ReadInt32();
                                #endregion

                                #region lectura de los escenarios Desbloqueados
                                for (int i = 0; i < 13; ++i)
                                {
                                    if (deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected) dBase.listaEscenariosDesbloqueados[i] = reader.ReadInt32();
                                }
                                #endregion

                                #region lectura de los escenarios Insane Desbloqueados
                                for (int i = 0; i < 13; ++i)
                                {
                                    if (deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected) dBase.listaEscenariosInsaneDesbloqueados[i] = reader.ReadInt32();
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// Save all state to the device.
        private void SaveGameData()
        {
            try
            {
                if (!savedataDisabled && deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected)
                {
                    using (StorageContainer container = deviceManager.Device.OpenContainer("AvatarInsaneRace"))
                    {
                        // Get the path of the save game.
                        string filename = Path.Combine(container.Path, dataFileName);

                        // Open the file, creating it if necessary. FileMode.Creae:(es que si el archivo existe lo sobreescribe)
                        if (deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected)
                        {
                            using (FileStream stream = new FileStream(filename, FileMode.Create))
                            {
                                using (BinaryWriter writer = new BinaryWriter(stream))
                                {
                                    //esto quiere decir que la PARTIDA NO ES TRIAL, por lo que guarda
                                    if (!Guide.IsTrialMode)
                                    {
                                        #region escritura del HIGSCORE GLOBAL
                                        for (int i = 0; i < 13; ++i)
                                        {
                                            for (int j = 0; j < (int)cBase.cDificultad.NUM_TOTAL; ++j)
                                            {
                                                writer.Write(dBase.numPuntosHigscoreGlobalPorPista[i, j]);
                                            }
                                        }
                                        writer.Write(dBase.distanciaMasLargaRecorrida);
                                        writer.Write(dBase.saltoMasAltoRealizado);
                                        #endregion

                                        #region escritura de los escenarios Desbloqueados
                                        for (int i = 0; i < 13; ++i)
                                        {
                                            writer.Write(dBase.listaEscenariosDesbloqueados[i]);
                                        }
                                        #endregion

                                        #region escritura de los escenarios Insane Desbloqueados
                                        for (int i = 0; i < 13; ++i)
                                        {
                                            writer.Write(dBase.listaEscenariosInsaneDesbloqueados[i]);
                                        }
                                        #endregion
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void UpdateSaveGameManager(GameTime gameTime)
        {
            try
            {
                if (!savedataDisabled && GameLoadRequested && deviceManager != null && deviceManager.Device != null && deviceManager.Device.IsConnected)
                {
                    GetSavedData();
                    GameLoadRequested = false;
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
