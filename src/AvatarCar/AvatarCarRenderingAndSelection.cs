/*
 * Renders each frame and runs the track and car selection screens. DrawAssets updates the cars,
 * scenery and camera, then draws a sky layer, a shadow map and the shadowed scene into
 * renderTargetEspecial, adding flares, avatars, particles and overlays. That image is drawn twice,
 * once with a red mask and once with a green-blue mask, shifted in opposite directions, and the
 * two are combined into a red and cyan anaglyph. Draw2DAssets paints either the race HUD or the
 * menu panels. The selection methods read input, wrap the highlighted index over the unlocked
 * entries and return 0, 1 or 2 to the race state machine.
 */
using System;

using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Utils;
using JigLibX.Vehicles;

namespace AvatarCar
{
    public partial class AvatarCar : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Order matters here. The light projection needs a frustum taken while the far clip is
        /// 400, and the shadow map must exist before DrawWithShadowMap. Each render target is also
        /// unbound before GetTexture reads it, which XNA needs in order to resolve the target's
        /// contents.
        /// </summary>
        private void DrawAssets(GameTime gameTime)
        {
            base.Draw(gameTime);
            graphics.GraphicsDevice.Clear(Color.White);
            // Scene state is updated inside the draw call, so car and camera positions match the
            // image drawn this frame.
            UpdateCarsWorld(gameTime);
            UpdateEscenarios(gameTime);
            UpdateCamera(gameTime);
            this.Camera.FarClip = 100000;
            // Background scene objects go to renderTargetDecoracion with the far clip at 100000
            // and no light direction or shadow map.
            GraphicsDevice.SetRenderTarget(0, renderTargetDecoracion);
            for (int i = 0; i < dBase.sceneFondo.Count; i++)
            {
                dBase.sceneFondo[i].Draw(this.Camera, Camera.ViewMatrix, Camera.ProjectionMatrix, Vector3.Zero, Matrix.Identity, null, "", true, null, false);
            }
            GraphicsDevice.SetRenderTarget(0, null);
            // A far clip of 400 limits the camera frustum that CreateLightViewProjectionMatrix
            // fits the shadow projection to, so the shadow map covers only nearby geometry. The
            // far clip goes back to 100000 before the main pass.
            this.Camera.FarClip = 400;
            cameraFrustum.Matrix = Camera.ViewMatrix * Camera.ProjectionMatrix;
            lightViewProjection = CreateLightViewProjectionMatrix();
            CreateShadowMap(gameTime);
            this.Camera.FarClip = 100000;
            graphics.GraphicsDevice.Clear(Color.White);
            GraphicsDevice.SetRenderTarget(0, renderTargetEspecial);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred,
                                   SaveStateMode.SaveState);
            // The sky layer is copied in first, so the water, shadowed scene, flares, avatars,
            // particles and overlays are all drawn over it.
            spriteBatch.Draw(renderTargetDecoracion.GetTexture(), Vector2.Zero, Color.White);
            spriteBatch.End();
            planoAgua.Draw(this.Camera, listaEscenariosBase[dBase.indicePistaSeleccionadaActual].LocalWorld*Matrix.CreateTranslation(new Vector3(0,-8.5f,0)));
            DrawWithShadowMap(gameTime);
            // The flare and the moon get complementary values from the lighting spline's current
            // X: at 0.8 the flare receives 0.8 and the moon 0.2.
            lensFlare.Draw(spriteBatch, this.Camera, cocheActual, splineIluminacion.GetActualPoint().X);
            luna.Draw(spriteBatch, this.Camera, cocheActual, 1-splineIluminacion.GetActualPoint().X);
            DrawAmigosAvatar();
            DrawAvatarsConduciendo(gameTime);
            DrawParticulas(gameTime);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred,
                                   SaveStateMode.SaveState);
            // The hiding overlay and menu animation are drawn inside the 3D image, so they also go
            // through both stereo passes.
            fondoOcultadorCuandoNoJugando.Draw(spriteBatch);
            animacionMenu.Draw(spriteBatch);
            spriteBatch.End();
            GraphicsDevice.SetRenderTarget(0, null);

            graphics.GraphicsDevice.Clear(Color.White);
            dBase.game.GraphicsDevice.SetRenderTarget(0, renderTarget1);
            dBase.game.GraphicsDevice.Clear(Color.CornflowerBlue);
            // The first pass draws the finished image into renderTarget1 through the stereo
            // effect. The delegate passed in sets the red mask and a shift of -stereoFactor along
            // X.
            stereoScene.DrawStereo(stereo, delegate()
            {
                SetParametersRedPass(staticCamera, stereoFactor);
            }, renderTargetEspecial.GetTexture());

            // The second pass draws the same image into renderTarget2 with the green-blue mask and
            // a +stereoFactor shift.
            dBase.game.GraphicsDevice.SetRenderTarget(0, renderTarget2);
            dBase.game.GraphicsDevice.Clear(Color.CornflowerBlue);
            stereoScene.DrawStereo(stereo, delegate()
            {
                SetParametersGreenBluePass(staticCamera, stereoFactor);
            }, renderTargetEspecial.GetTexture());

            dBase.game.GraphicsDevice.SetRenderTarget(0, null);
            // The red pass is bound to texture slot 1 for the combine effect, while DrawQuad
            // supplies the green-blue pass as the sprite texture.
            dBase.game.GraphicsDevice.Textures[1] = renderTarget1.GetTexture();

            DrawQuad(renderTarget2.GetTexture(), combine);
        }

        /// <summary>
        /// Draws a full-screen sprite once for each pass of the effect's current technique.
        /// Immediate sort mode sends the sprite while the pass is active, so that pass's shaders
        /// apply to it. With blending off, the output replaces the target's contents.
        /// </summary>
        private void DrawQuad(Texture2D texture, Effect effect)
        {
            effect.Begin();
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                spriteBatch.Draw(texture, Vector2.Zero, Color.White);
                pass.End();
            }
            spriteBatch.End();
            effect.End();
        }

        /// <summary>
        /// Both stereo setters use the same static camera matrices and differ only in the sign of
        /// the X translation and in the colour mask. This one uses red with -factor;
        /// SetParametersGreenBluePass uses green and blue with +factor.
        /// </summary>
        private void SetParametersRedPass(StaticCamera cam, float factor)
        {
            stereo.Parameters["View"].SetValue(cam.ViewMatrix);
            stereo.Parameters["Projection"].SetValue(cam.ProjectionMatrix);

            stereo.Parameters["Translate"].SetValue(Matrix.CreateTranslation(-factor, 0, 0));
            stereo.Parameters["mask"].SetValue(new Vector4(1, 0, 0, 1)); //Red pass
        }

        private void SetParametersGreenBluePass(StaticCamera cam, float factor)
        {
            stereo.Parameters["View"].SetValue(cam.ViewMatrix);
            stereo.Parameters["Projection"].SetValue(cam.ProjectionMatrix);

            stereo.Parameters["Translate"].SetValue(Matrix.CreateTranslation(factor, 0, 0));
            stereo.Parameters["mask"].SetValue(new Vector4(0, 1, 1, 0)); //Green-Blue pass
        }

        /// <summary>
        /// Draws without calling Begin, so spriteBatch must already be started by the caller.
        /// Panels are issued in a fixed order ending with pause and summary, which are drawn in
        /// both modes, as are the time-out and destroyed panels.
        /// </summary>
        private void Draw2DAssets()
        {
            //-------- Estos fondos si dibujan dentro de la misma partida -------//
            if (dBase.estamosJugandoParaReproducirSonidosCarrera)
            {
                fondoBarraTurbo.Draw(spriteBatch);
                fondoContenedorBarraTurbo.Draw(spriteBatch);
                for (int i = 0; i < listaObstaculos.Count; i++)
                {
                    listaObstaculos[i].DrawRepresentacionMapaHUD(spriteBatch);
                }
                representacionCocheHUD.Draw(spriteBatch);
                fondoHudEnCarrera.Draw(spriteBatch);
                marcadorLives.Draw(spriteBatch);
                // Stars and INSANE letters appear only in race mode; the distance meter is shown
                // in both modes.
                if (tipoPartida == cTipoPartida.race)
                {
                    for (int i = 0; i < listaFondosLetrasInsane.Count; i++)
                    {
                        // A letter whose recorded position equals Entity.POSICIONATOMARPORCULO is
                        // drawn with Fading 1; any other letter is drawn at 0.2.
                        if (listaPosicionesLetrasInsane[i] == Entity.POSICIONATOMARPORCULO)
                        {
                            listaFondosLetrasInsane[i].Fading = 1;
                        }
                        else
                        {
                            listaFondosLetrasInsane[i].Fading = 0.2f;
                        }
                        listaFondosLetrasInsane[i].Draw(spriteBatch);
                    }
                    fondoEstrellas.Draw(spriteBatch);
                    marcadorEstrellas.SetValue(numEstrellasCogidas);
                    marcadorEstrellas.Draw(spriteBatch);
                }
                // Distance is the car's X position truncated to an int.
                marcadorDistanciaRecorrida.SetValue((int)cocheActual.Position.X);
                marcadorDistanciaRecorrida.Draw(spriteBatch);
                avisoPosibilidadDeAcrobacia1.Draw(spriteBatch);
                avisoPosibilidadDeAcrobacia2.Draw(spriteBatch);
                marcadorHighscoreLocal.Draw(spriteBatch);
                marcadorHighscoreGlobal.Draw(spriteBatch);
                marcadorTiempoParaAcabarCircuito.Draw(spriteBatch);
                dBase.manejadorManchasPantalla.Draw(spriteBatch);
                dBase.manejadorOnomatopeya.Draw(spriteBatch);
            }

            fondoTimeOut.Draw(spriteBatch);
            fondoCocheDestruido.Draw(spriteBatch);


            if (!dBase.estamosJugandoParaReproducirSonidosCarrera)
            {
                //------ Estos fondos solo deben de dibujar fuera de la carrera ------//
                fondoGentlemStart.Draw(spriteBatch);
                fondoSeleccionarCoche.Draw(spriteBatch);
                for (int i = 0; i < listaFondosCoche.Count; i++)
                {
                    listaFondosCoche[i].Draw(spriteBatch);
                    listaCandadosFondoCoche[i].Draw(spriteBatch);
                }
                fondoSeleccionarCarrera.Draw(spriteBatch);
                for (int i = 0; i < listaFondosEscenario.Count; i++)
                {
                    listaFondosEscenario[i].Draw(spriteBatch);
                    listaFondosEscenarioInsane[i].Draw(spriteBatch);
                    listaCandadosFondosEscenario[i].Draw(spriteBatch);
                }
                fondoMenu.Draw(spriteBatch);
                fondoPurchase.Draw(spriteBatch);
                for (int i = 0; i < listaFondosOpcion.Count; i++)
                {
                    listaFondosOpcion[i].Draw(spriteBatch);
                }
                for (int i = 0; i < listaFondosDificultad.Count; i++)
                {
                    listaFondosDificultad[i].Draw(spriteBatch);
                }
            }

            fondoPause.Draw(spriteBatch);
            fondoResumen.Draw(spriteBatch);

        }

        /// <summary>
        /// Saves nine render states, sets up alpha blending and alpha testing for the particles,
        /// draws them, then restores all nine states so later draws see the device as it was
        /// before.
        /// </summary>
        private void DrawParticulas(GameTime gameTime)
        {
            CullMode CullModeSaved = GraphicsDevice.RenderState.CullMode;
            bool AlphaBlendEnableSaved = GraphicsDevice.RenderState.AlphaBlendEnable;
            BlendFunction AlphaBlendOperationSaved = GraphicsDevice.RenderState.AlphaBlendOperation;
            Blend SourceBlendSaved = GraphicsDevice.RenderState.SourceBlend;
            Blend DestinationBlendSaved = GraphicsDevice.RenderState.DestinationBlend;
            bool AlphaTestEnableSaved = GraphicsDevice.RenderState.AlphaTestEnable;
            CompareFunction AlphaFunctionSaved = GraphicsDevice.RenderState.AlphaFunction;
            int ReferenceAlphaSaved = GraphicsDevice.RenderState.ReferenceAlpha;
            bool DepthBufferWriteEnableSaved = GraphicsDevice.RenderState.DepthBufferWriteEnable;

            // With culling off, particle quads are visible from either side.
            GraphicsDevice.RenderState.CullMode = CullMode.None;
            GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GraphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
            // Standard alpha blending computes result = source × sourceAlpha + destination × (1 −
            // sourceAlpha); a pixel with alpha 0.25 keeps 75% of what was behind it.
            GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            // Alpha testing with Greater against 0 discards fully transparent pixels.
            GraphicsDevice.RenderState.AlphaTestEnable = true;
            GraphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;
            GraphicsDevice.RenderState.ReferenceAlpha = 0;
            // Depth writes are turned off so particles do not hide one another, while the depth
            // test is left unchanged so scene geometry can still hide them.
            GraphicsDevice.RenderState.DepthBufferWriteEnable = false;

            for (int i = 0; i < dBase.particleList.Count; i++)
            {
                dBase.particleList[i].Draw(gameTime);
            }

            GraphicsDevice.RenderState.AlphaBlendEnable = AlphaBlendEnableSaved;
            GraphicsDevice.RenderState.AlphaBlendOperation = AlphaBlendOperationSaved;
            GraphicsDevice.RenderState.SourceBlend = SourceBlendSaved;
            GraphicsDevice.RenderState.DestinationBlend = DestinationBlendSaved;
            GraphicsDevice.RenderState.AlphaTestEnable = AlphaTestEnableSaved;
            GraphicsDevice.RenderState.AlphaFunction = AlphaFunctionSaved;
            GraphicsDevice.RenderState.ReferenceAlpha = ReferenceAlphaSaved;
            GraphicsDevice.RenderState.DepthBufferWriteEnable = DepthBufferWriteEnableSaved;
            GraphicsDevice.RenderState.CullMode = CullModeSaved;

        }

        /// <summary>
        /// Creates the off-screen targets. renderTargetDecoracion matches the back buffer's size
        /// and multisampling, so it can be copied over the screen at Vector2.Zero. The shadow
        /// target is square, calidadShadowRenderTarget on each side, with its own depth buffer
        /// sized by calidadShadowDepthBuffer.
        /// </summary>
        private void LoadLightsAndShadows()
        {
            PresentationParameters pp = GraphicsDevice.PresentationParameters;

            renderTargetDecoracion = new RenderTarget2D(GraphicsDevice,
                                               pp.BackBufferWidth,
                                               pp.BackBufferHeight,
                                               1, SurfaceFormat.Color,
                                               pp.MultiSampleType,
                                               pp.MultiSampleQuality);

            // Prefers a 32-bit float render target for shadow depth, falls back to the 16-bit
            // HalfSingle format, and keeps SurfaceFormat.Unknown if the default adapter supports
            // neither.
            SurfaceFormat quality = SurfaceFormat.Unknown;
            if (GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format, TextureUsage.Linear, QueryUsages.None, ResourceType.RenderTarget, SurfaceFormat.Single))
            {
                quality = SurfaceFormat.Single;
            }
            else if (GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format, TextureUsage.Linear, QueryUsages.None, ResourceType.RenderTarget, SurfaceFormat.HalfSingle))
            {
                quality = SurfaceFormat.HalfSingle;
            }

            shadowRenderTarget = new RenderTarget2D(graphics.GraphicsDevice, calidadShadowRenderTarget, calidadShadowRenderTarget, 1, quality);
            shadowDepthBuffer = new DepthStencilBuffer(graphics.GraphicsDevice, calidadShadowDepthBuffer, calidadShadowDepthBuffer, DepthFormat.Depth24);
        }

        /// <summary>
        /// Fits an orthographic light projection around the camera frustum. The corners are rotated
        /// into light space and boxed, and the box gives the projection's width, height and depth.
        /// cameraFrustum.Matrix must be set for the current frame before this is called.
        /// </summary>
        private Matrix CreateLightViewProjectionMatrix()
        {
            // Matrix with that will rotate in points the direction of the light
            Matrix lightRotation = Matrix.CreateLookAt(Vector3.Zero, -lightDir, Vector3.Up);
            Vector3[] frustumCorners = cameraFrustum.GetCorners();

            // Transform the positions of the corners into the direction of the light
            for (int i = 0; i < frustumCorners.Length; i++)
            {
                frustumCorners[i] = Vector3.Transform(frustumCorners[i], lightRotation);
            }


            // Find the smallest box around the points
            BoundingBox lightBox = BoundingBox.CreateFromPoints(frustumCorners);

            Vector3 boxSize = lightBox.Max - lightBox.Min;
            Vector3 halfBoxSize = boxSize * 0.5f;
            //Adaptamos la zona de oclusion de la sobra solo a la camara dinamica que se esta usando
            // Create the orthographic camera, and set the orthographic extents to hold the bounding box around the corners

            // The position of the camera is difficult to pinpoint in the center of the frustum because it isn't a cube, so
            // just find the center of the box and raise it off the, uh, ground by the minimum Z value of the box
            Vector3 lightPosition = lightBox.Min + halfBoxSize;
            lightPosition.Z = lightBox.Min.Z;

            // We need the position back in world coordinates so we transform
            // the light position by the inverse of the lights rotation
            lightPosition = Vector3.Transform(lightPosition,
                            Matrix.Invert(lightRotation));

            // Create the view matrix for the light
            Matrix lightView = Matrix.CreateLookAt(lightPosition, lightPosition - lightDir, Vector3.Up);

            // Create the projection matrix for the light
            // The projection is orthographic since we are using a directional light
            Matrix lightProjection = Matrix.CreateOrthographic(boxSize.X, boxSize.Y, -boxSize.Z, boxSize.Z);

            return lightView * lightProjection;
        }

        /// <summary>
        /// Renders the shadow casters into shadowRenderTarget using the effect technique named
        /// CreateShadowMap. The target's size can differ from the back buffer, so the matching
        /// shadowDepthBuffer is swapped in and the previous depth buffer is restored afterwards.
        /// </summary>
        private void CreateShadowMap(GameTime gameTime)
        {
            // Set the rendertargets
            graphics.GraphicsDevice.SetRenderTarget(0, shadowRenderTarget);
            DepthStencilBuffer oldBuffer = graphics.GraphicsDevice.DepthStencilBuffer;
            graphics.GraphicsDevice.DepthStencilBuffer = shadowDepthBuffer;

            // Clear the render target to white, (the color means the distance from the light)
            graphics.GraphicsDevice.Clear(Color.White);

            // Draw the meshes, outputting the position into the red channel and the depth into the green channel
            for (int i = 0; i < dBase.sceneSimple.Count; i++)
            {
                dBase.sceneSimple[i].Draw(this.Camera, Camera.ViewMatrix, Camera.ProjectionMatrix, lightDir,
                                lightViewProjection, shadowMap, "CreateShadowMap", true, null, false);
            }

            // Drop the render target
            graphics.GraphicsDevice.SetRenderTarget(0, null);
            graphics.GraphicsDevice.DepthStencilBuffer = oldBuffer;

            // shadowMap contains the shadow map
            shadowMap = shadowRenderTarget.GetTexture();
        }

        /// <summary>
        /// Draws the same sceneSimple list with the DrawWithShadowMap technique, passing the light
        /// matrix and the map from CreateShadowMap. Without that call earlier in the frame, the
        /// shadowMap field still holds an older frame's map.
        /// </summary>
        private void DrawWithShadowMap(GameTime gameTime)
        {
            for (int i = 0; i < dBase.sceneSimple.Count; i++)
            {
                dBase.sceneSimple[i].Draw(this.Camera, Camera.ViewMatrix, Camera.ProjectionMatrix, lightDir,
                                lightViewProjection, shadowMap, "DrawWithShadowMap", true, null, false);
            }
        }

        /// <summary>
        /// Returns both mode state machines to their first selection screen: Race to track choice
        /// and Survivor to car choice. It also clears the screen splashes and the last recorded
        /// checkpoint.
        /// </summary>
        private void ResetearPartidas()
        {
            dBase.manejadorManchasPantalla.Disable();
            ultimoCheckpointRegistrado = 0;
            estadosPartidaRace = cEstadosPartidaRace.eligiendoPista;
            estadosPartidaSurvivor = cEstadosPartidaSurvivor.eligiendoCoche;
        }

        /// <summary>
        /// Gives the menu label for a game type: race is labelled FreeStyle, and exit or any other
        /// value gives an empty string.
        /// </summary>
        private string GetTipoPartidaActualEnString(cTipoPartida partida)
        {
            switch (partida)
            {
                case cTipoPartida.race:
                    return "FreeStyle";
                case cTipoPartida.survivor:
                    return "Survivor";
                case cTipoPartida.exit:
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Starts the chosen game type from its selection screen with the matching selection sound;
        /// the exit entry closes the game through Exit.
        /// </summary>
        private void ActivarPartidaActual()
        {
            ResetearPartidas();
            ResetAllCars();
            switch (tipoPartida)
            {
                default:
                    break;
                case cTipoPartida.race:
                    sonidoSelectStage.RestartAndPlay();
                    break;
                case cTipoPartida.survivor:
                    sonidoSelectCar.RestartAndPlay();
                    break;
                case cTipoPartida.exit:
                    Exit();
                    break;
            }
        }

        /// <summary>
        /// Track selection screen, called each update from the race state machine. It returns 0
        /// while browsing, 1 when Back or B leaves and 2 when Enter or A confirms
        /// dBase.indicePistaSeleccionadaActual. Left and right move the highlight, spaced by
        /// temporizadorEntreAccionesDeMenus.
        /// </summary>
        private int GestionarSeleccionDePista(GameTime gameTime)
        {
            // The number of selectable tracks is 1 plus the number of completed-track flags,
            // capped at 12. With flags set for two tracks, indices 0 to 2 are selectable. It
            // counts how many flags are set, not which tracks they belong to.
            numEscenariosDesbloqueadosActualmente = 1;
            for (int i = 0; i < listaEscenariosBase.Count; i++)
            {
                if (dBase.listaEscenariosDesbloqueados[i] == 1)
                {
                    numEscenariosDesbloqueadosActualmente++;
                }
            }
            if (numEscenariosDesbloqueadosActualmente <= 0)
            {
                numEscenariosDesbloqueadosActualmente = 1;
            }
            if (numEscenariosDesbloqueadosActualmente >= 12)
            {
                numEscenariosDesbloqueadosActualmente = 12;
            }
            fondoSeleccionarCarrera.Fading = 1;
            // Car cards left over from car selection fade out each frame, four times faster than a
            // normal fade.
            for (int i = 0; i < listaFondosCoche.Count; i++)
            {
                listaFondosCoche[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                listaCandadosFondoCoche[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                if ((keyState.IsKeyDown(Keys.Right)) || (gamepadState.ThumbSticks.Left.X > 0.0f))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoCambioSeleccion.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        dBase.indicePistaSeleccionadaActual++;
                    }
                }
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                if ((keyState.IsKeyDown(Keys.Left)) || (gamepadState.ThumbSticks.Left.X < 0.0f))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoCambioSeleccion.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        dBase.indicePistaSeleccionadaActual--;
                    }
                }
            }
            // Wrap-around: with 3 unlocked tracks, moving right from index 2 gives 3, which resets
            // to 0; moving left from 0 gives -1, which becomes 2. An index above the unlocked
            // range that was set elsewhere also resets to 0.
            if (dBase.indicePistaSeleccionadaActual > numEscenariosDesbloqueadosActualmente - 1)
            {
                dBase.indicePistaSeleccionadaActual = 0;
            }
            if (dBase.indicePistaSeleccionadaActual < 0)
            {
                dBase.indicePistaSeleccionadaActual = numEscenariosDesbloqueadosActualmente - 1;
            }

            // Only the highlighted track's spline advances, so only that card moves while the
            // others keep their spline positions.
            listaSplinesFondosEscenario[dBase.indicePistaSeleccionadaActual].Update(10.0f, gameTime);
            for (int i = 0; i < listaFondosEscenario.Count; i++)
            {
                if (i == dBase.indicePistaSeleccionadaActual)
                {
                    listaFondosEscenario[i].Scale = escalaFondosEscenarioSeleccionados;
                    listaFondosEscenarioInsane[i].Scale = escalaFondosEscenarioSeleccionados;
                }
                else
                {
                    listaFondosEscenario[i].Scale = escalaFondosEscenarioSinSeleccionar;
                    listaFondosEscenarioInsane[i].Scale = escalaFondosEscenarioSinSeleccionar;
                }
                // Tracks beyond the unlocked count are dimmed to 0.4 with their padlock shown; the
                // insane badge follows its own flag either way.
                if (i < numEscenariosDesbloqueadosActualmente)
                {
                    listaFondosEscenario[i].Fading = 1;
                    listaCandadosFondosEscenario[i].Fading = 0;
                }
                else
                {
                    listaFondosEscenario[i].Fading = 0.4f;
                    listaCandadosFondosEscenario[i].Fading = 1;
                }
                if (dBase.listaEscenariosInsaneDesbloqueados[i] == 1)
                {
                    listaFondosEscenarioInsane[i].Fading = 1;
                }
                else
                {
                    listaFondosEscenarioInsane[i].Fading = 0;
                }
                listaFondosEscenario[i].Position = listaSplinesFondosEscenario[i].GetActualPoint2D();
                listaFondosEscenarioInsane[i].Position = listaSplinesFondosEscenario[i].GetActualPoint2D();
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                // Both exits hide the title, track cards, padlocks and insane badges at once
                // instead of fading them, then return.
                if ((keyState.IsKeyDown(Keys.Back)) || (gamepadState.Buttons.B == ButtonState.Pressed))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoSeleccionHecha.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        fondoSeleccionarCarrera.Fading = 0f;
                        for (int i = 0; i < listaFondosEscenario.Count; i++)
                        {
                            listaFondosEscenario[i].Fading = 0;
                            listaCandadosFondosEscenario[i].Fading = 0;
                            listaFondosEscenarioInsane[i].Fading = 0;
                        }
                        return 1;
                    }
                }
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                if ((keyState.IsKeyDown(Keys.Enter)) || (gamepadState.Buttons.A == ButtonState.Pressed))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoSeleccionHecha.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        fondoSeleccionarCarrera.Fading = 0f;
                        for (int i = 0; i < listaFondosEscenario.Count; i++)
                        {
                            listaFondosEscenario[i].Fading = 0;
                            listaCandadosFondosEscenario[i].Fading = 0;
                            listaFondosEscenarioInsane[i].Fading = 0;
                        }
                        return 2;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Car selection screen, shaped like track selection. It returns 0 while browsing, 1 on
        /// Back or B and 2 on Enter or A, with indiceCocheMenu wrapping over the unlocked cars.
        /// </summary>
        private int GestionarSeleccionDeCoche(GameTime gameTime)
        {
            // The number of unlocked cars is 1 plus the number of tracks whose insane flag is set,
            // capped at 13; insane flags on three tracks unlock cars 0 to 3. The loop walks
            // listaEscenariosBase, so it counts track flags, not car entries.
            numCochesDesbloqueadosActualmente = 1;
            for (int i = 0; i < listaEscenariosBase.Count; i++)
            {
                if (dBase.listaEscenariosInsaneDesbloqueados[i] == 1)
                {
                    numCochesDesbloqueadosActualmente++;
                }
            }
            if (numCochesDesbloqueadosActualmente <= 0)
            {
                numCochesDesbloqueadosActualmente = 1;
            }
            if (numCochesDesbloqueadosActualmente >= 13)
            {
                numCochesDesbloqueadosActualmente = 13;
            }
            fondoSeleccionarCoche.Fading = 1;
            // Track cards, insane badges and padlocks left over from track selection fade out four
            // times faster than a normal fade.
            for (int i = 0; i < listaFondosEscenario.Count; i++)
            {
                listaFondosEscenario[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                listaFondosEscenarioInsane[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                listaCandadosFondosEscenario[i].DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                if ((keyState.IsKeyDown(Keys.Right)) ||
                    (gamepadState.ThumbSticks.Left.X > 0.0f))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoCambioSeleccion.RestartAndPlay();
                        fondoBarraTurbo.DecrementarFading(gameTime.ElapsedGameTime.Milliseconds);
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        indiceCocheMenu++;
                    }
                }
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                if ((keyState.IsKeyDown(Keys.Left)) ||
                    (gamepadState.ThumbSticks.Left.X < 0.0f))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoCambioSeleccion.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        indiceCocheMenu--;
                    }
                }
            }
            // Wraps like the track index: with 4 cars unlocked, moving right from 3 gives 0 and
            // moving left from 0 gives 3.
            if (indiceCocheMenu > (numCochesDesbloqueadosActualmente - 1))
            {
                indiceCocheMenu = 0;
            }
            if (indiceCocheMenu < 0)
            {
                indiceCocheMenu = numCochesDesbloqueadosActualmente - 1;
            }

            listaSplinesFondosCoche[indiceCocheMenu].Update(10.0f, gameTime);
            for (int i = 0; i < listaFondosCoche.Count; i++)
            {
                if (i == indiceCocheMenu)
                {
                    listaFondosCoche[i].Scale = escalaFondosCocheSeleccionados;
                }
                else
                {
                    listaFondosCoche[i].Scale = escalaFondosCocheSinSeleccionar;
                }
                // Cars beyond the unlocked count are dimmed to 0.4 with their padlock shown.
                if (i < numCochesDesbloqueadosActualmente)
                {
                    listaFondosCoche[i].Fading = 1;
                    listaCandadosFondoCoche[i].Fading = 0;
                }
                else
                {
                    listaFondosCoche[i].Fading = 0.4f;
                    listaCandadosFondoCoche[i].Fading = 1;
                }
                listaFondosCoche[i].Position = listaSplinesFondosCoche[i].GetActualPoint2D();
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                if ((keyState.IsKeyDown(Keys.Back)) ||
                    (gamepadState.Buttons.B == ButtonState.Pressed))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoSeleccionHecha.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        // Both exits hide the title, car cards and padlocks at once before
                        // returning.
                        fondoSeleccionarCoche.Fading = 0f;
                        for (int i = 0; i < listaFondosCoche.Count; i++)
                        {
                            listaFondosCoche[i].Fading = 0;
                            listaCandadosFondoCoche[i].Fading = 0;
                        }
                        return 1;
                    }
                }
            }
            if (!Guide.IsVisible && dBase.temporizadorFondoFinDeJuego.GetZero())
            {
                if ((keyState.IsKeyDown(Keys.Enter)) ||
                    (gamepadState.Buttons.A == ButtonState.Pressed))
                {
                    if (temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        sonidoSeleccionHecha.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        fondoSeleccionarCoche.Fading = 0f;
                        for (int i = 0; i < listaFondosCoche.Count; i++)
                        {
                            listaFondosCoche[i].Fading = 0;
                            listaCandadosFondoCoche[i].Fading = 0;
                        }
                        return 2;
                    }
                }
            }
            return 0;
        }



    
    }
}
