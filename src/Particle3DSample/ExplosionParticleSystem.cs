/*
 * Configures a smoky explosion particle effect. The constructor only passes dBase to
 * ParticleSystem, and the InitializeSettings override fills in the ParticleSettings it is given.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating an explosion effect with lots of smoke.
    /// </summary>
    class ExplosionParticleSystem :ParticleSystem
    {
       
        public ExplosionParticleSystem(cBase dBase):base(dBase)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";

            // At most 100 explosion particles exist at once, each living about 2 seconds with a
            // randomness of 1.
            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            // Horizontal speed of 20 to 30 combined with vertical speed of -20 to 20 throws
            // particles outward and both up and down. EndVelocity 0 slows each one to rest by the
            // end of its life.
            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 30;

            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;

            settings.EndVelocity = 0;

            // Create a wide spread of colors.
            settings.MinColor = Color.DarkGray;
            // Colours are picked between dark grey and grey, giving smoke rather than fire tones.
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Every particle starts at size 10 and swells to between 100 and 200, so the cloud
            // spreads as it fades.
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 100;
            settings.MaxEndSize = 200;

            // Use particle blend mode.
            settings.SourceBlend = Blend.SourceAlpha;
            // SourceAlpha with One adds each particle onto what is behind it, so overlapping smoke
            // brightens.
            settings.DestinationBlend = Blend.One;
        }
    }
}
