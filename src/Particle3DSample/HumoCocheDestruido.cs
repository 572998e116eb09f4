/*
 * Sets up the particle system for smoke from a wrecked car. The settings give dark puffs that rise
 * slowly, spread a little, spin gently and swell as they age.
 */
using System;

namespace Particle3DSample
{
    class HumoCocheDestruido : ParticleSystem
    {
        public HumoCocheDestruido(cBase dBase)
            : base(dBase)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {

            settings.TextureName = "smoke";

            settings.MaxParticles = 900;

            settings.MinColor = Microsoft.Xna.Framework.Graphics.Color.Gray;
            settings.MaxColor = Microsoft.Xna.Framework.Graphics.Color.Black;

            // Each particle lives 1.5 seconds, so up to 900 particles covers a steady stream.
            settings.Duration = TimeSpan.FromSeconds(1.5);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 2;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 10;

            // With zero gravity, the smoke moves only by the velocities it starts with.
            settings.Gravity = new Microsoft.Xna.Framework.Vector3(0, 0, 0);

            settings.EndVelocity = 10;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 6;

            // The end size is far larger than the start, for example 2 to 24, so each puff grows
            // strongly before it disappears.
            settings.MinEndSize = 24;
            settings.MaxEndSize = 40;
        }
    }
}
