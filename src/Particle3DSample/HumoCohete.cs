/*
 * Sets up a particle system for rocket exhaust: short-lived particles coloured between red and
 * yellow that start almost invisibly small and swell quickly, with no gravity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    class HumoCohete : ParticleSystem
    {
        public HumoCohete(cBase dBase )
            : base(dBase)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            // At most 900 particles are alive at once.
            settings.MaxParticles = 900;

            settings.MinColor = Color.Red;
            settings.MaxColor = Color.Yellow;

            settings.Duration = TimeSpan.FromSeconds(.5);

            settings.MinHorizontalVelocity = 6;
            // Every particle leaves at the same horizontal speed of 6.
            settings.MaxHorizontalVelocity = 6;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 1;

            settings.Gravity = new Vector3(0, 0, 0);

            // An end velocity of 0 means each particle slows to a stop by the end of its
            // half-second life.
            settings.EndVelocity = 0;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Particles start at 0.1 and end between 4 and 24.
            settings.MinStartSize = .1f;
            settings.MaxStartSize = .1f;

            settings.MinEndSize = 24;
            settings.MaxEndSize = 4;
        }
    }
}
