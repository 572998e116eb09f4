/*
 * Configures a long-lived smoke trail particle effect. The constructor only forwards dBase to
 * ParticleSystem, and the InitializeSettings override supplies the settings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(cBase dBase) : base(dBase)
        {
        }

      
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            // Up to 1000 particles at once allow a dense trail, since each particle lives about 3
            // seconds with a randomness of 1.5.
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1.5f;
            // New particles inherit a tenth of the emitter's velocity, so the trail drifts
            // slightly with its source.
            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;

            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;

            // Colours range from an opaque blue-grey to white at half alpha (128 of 255).
            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Particles grow from a start size of 2–4 to an end size of 5–15, widening the trail
            // behind the emitter.
            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;

            settings.MinEndSize = 5;
            settings.MaxEndSize = 15;
        }
    }
}
