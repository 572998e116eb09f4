/*
 * The base of every particle system in the game. A subclass only fills its ParticleSettings in
 * InitializeSettings, which Initialize calls (not the constructor: HumoRuedasCoche sets its
 * colours in its own constructor body, after this one). Initialize also loads the texture and
 * the particle effect.
 * The game calls nothing per frame on a particle system but Draw, so Draw also runs its clock and
 * retires the particles whose life is over. Each particle is one ParticleVertex holding its start
 * position, start velocity, random values and birth time; the effect works out the rest (how far
 * it has moved, its size, colour, rotation and fading) from those and the current time.
 * Enabled false: AddParticle takes no new particles (the live ones go on until they die).
 * Visible false: Draw draws nothing (the clock still runs).
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// The main component in charge of displaying particles.
    /// </summary>
    public abstract class ParticleSystem
    {
        protected cBase dBase;

        // Settings class controls the appearance and animation of this particle system.
        private ParticleSettings settings = new ParticleSettings();

        private Effect particleEffect;
        private Texture2D texture;
        private VertexDeclaration vertexDeclaration;

        // The live particles, oldest first; only the first numParticles are in use.
        private ParticleVertex[] particles;
        private int numParticles = 0;

        private Matrix view = Matrix.Identity;
        private Matrix projection = Matrix.Identity;

        // The system's own clock, in seconds, advanced by Draw with the game time.
        private float currentTime = 0;
        private TimeSpan lastTotalGameTime;
        private bool clockStarted = false;

        private bool enabled = true;
        private bool visible = true;

        protected ParticleSystem(cBase dBase)
        {
            this.dBase = dBase;
        }

        /// <summary>
        /// Derived particle system classes override this to fill in their settings.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        /// <summary>
        /// Reads the settings of the subclass, and loads the texture and the effect.
        /// </summary>
        public void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles];
            numParticles = 0;

            ContentManager content = dBase.game.Content;
            texture = content.Load<Texture2D>("Textures/Particles/" + settings.TextureName);
            particleEffect = content.Load<Effect>("Effects/ParticleEffect");
            particleEffect.CurrentTechnique = particleEffect.Techniques["Particles"];

            vertexDeclaration = new VertexDeclaration(dBase.game.GraphicsDevice,
                                                      ParticleVertex.VertexElements);
        }

        /// <summary>
        /// Whether the system takes new particles.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Whether the system is drawn.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// Sets the camera view and projection matrices used to draw the particles.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Adds a new particle to the system, unless it is full or disabled.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (!enabled || numParticles >= particles.Length)
                return;

            Random random = dBase.random;

            // The particle keeps part of the emitter's velocity.
            velocity *= settings.EmitterVelocitySensitivity;

            // Plus a random horizontal speed in a random direction, and a random vertical speed.
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity,
                                                       settings.MaxHorizontalVelocity,
                                                       (float)random.NextDouble());

            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);

            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity,
                                          settings.MaxVerticalVelocity,
                                          (float)random.NextDouble());

            // Four random values, from which the effect picks the particle's duration, size,
            // colour and rotation within the ranges of the settings.
            Color randomValues = new Color((byte)random.Next(256),
                                           (byte)random.Next(256),
                                           (byte)random.Next(256),
                                           (byte)random.Next(256));

            particles[numParticles].Position = position;
            particles[numParticles].Velocity = velocity;
            particles[numParticles].Random = randomValues;
            particles[numParticles].Time = currentTime;

            numParticles++;
        }

        /// <summary>
        /// Runs the clock, retires the particles whose life is over and draws the live ones.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            if (clockStarted)
            {
                currentTime += (float)(gameTime.TotalGameTime - lastTotalGameTime).TotalSeconds;
            }
            lastTotalGameTime = gameTime.TotalGameTime;
            clockStarted = true;

            RetireParticles();

            if (!visible || numParticles == 0)
                return;

            GraphicsDevice device = dBase.game.GraphicsDevice;

            device.RenderState.SourceBlend = settings.SourceBlend;
            device.RenderState.DestinationBlend = settings.DestinationBlend;
            bool pointSpriteEnableSaved = device.RenderState.PointSpriteEnable;
            device.RenderState.PointSpriteEnable = true;

            EffectParameterCollection parameters = particleEffect.Parameters;

            parameters["View"].SetValue(view);
            parameters["Projection"].SetValue(projection);
            parameters["ViewportHeight"].SetValue((float)device.Viewport.Height);
            parameters["CurrentTime"].SetValue(currentTime);
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(
                new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(
                new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(
                new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(texture);

            device.VertexDeclaration = vertexDeclaration;

            particleEffect.Begin();
            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives<ParticleVertex>(PrimitiveType.PointList,
                                                          particles, 0, numParticles);
                pass.End();
            }
            particleEffect.End();

            device.RenderState.PointSpriteEnable = pointSpriteEnableSaved;
        }

        /// <summary>
        /// Removes the particles that have lived their duration, keeping the others in order.
        /// </summary>
        private void RetireParticles()
        {
            float duration = (float)settings.Duration.TotalSeconds;
            int live = 0;

            for (int i = 0; i < numParticles; i++)
            {
                // The first random value shortens the life by up to DurationRandomness.
                float life = duration /
                    (1 + settings.DurationRandomness * particles[i].Random.R / 255f);

                if (currentTime - particles[i].Time < life)
                {
                    particles[live++] = particles[i];
                }
            }

            numParticles = live;
        }
    }
}
