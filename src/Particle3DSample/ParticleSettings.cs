/*
 * The settings of a particle system. Each subclass of ParticleSystem fills one of these in its
 * InitializeSettings override; the fields it leaves alone keep the defaults below.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Settings class describes all the tweakable options used
    /// to control the appearance of a particle system.
    /// </summary>
    public class ParticleSettings
    {
        // Name of the texture used by this particle system (under Textures/Particles).
        public string TextureName = null;

        // Maximum number of particles that can be alive at once.
        public int MaxParticles = 100;

        // How long each particle lives.
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        // With a randomness above 0, some particles live shorter: a particle lives between
        // Duration / (1 + DurationRandomness) and Duration.
        public float DurationRandomness = 0;

        // How much of the velocity given to AddParticle the new particle keeps.
        public float EmitterVelocitySensitivity = 1;

        // Random horizontal speed (in a random direction on the XZ plane) added to each particle.
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        // Random vertical speed added to each particle.
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        // Acceleration applied to every particle through its life.
        public Vector3 Gravity = Vector3.Zero;

        // Speed at the end of its life, as a multiple of the starting speed: 1 keeps the speed,
        // 0 brings the particle to rest, above 1 speeds it up.
        public float EndVelocity = 1;

        // Random colour range of each particle.
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        // Random rotation speed range (radians per second).
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        // Random size ranges at the start and at the end of a particle's life.
        public float MinStartSize = 1;
        public float MaxStartSize = 1;

        public float MinEndSize = 1;
        public float MaxEndSize = 1;

        // Alpha blending settings.
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
