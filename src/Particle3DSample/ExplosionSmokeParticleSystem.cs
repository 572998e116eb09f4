/*
 * Sets up the smoke plume at the centre of an explosion. The constructor only passes dBase to
 * ParticleSystem, and the InitializeSettings override fills the base's ParticleSettings with the
 * smoke texture, a cap of 200 particles, a 4-second life, random speeds, light grey to white
 * colours and random spin.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating the smoke plume that sits at the
    /// center of an explosion.
    /// </summary>
    class ExplosionSmokeParticleSystem : ParticleSystem
    {

        public ExplosionSmokeParticleSystem(cBase dBase)
            : base(dBase)
        { }


        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(4);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 50;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 50;

            // Set gravity upside down, so the smoke will float to the top.
            settings.Gravity = new Vector3(0, -20, 0);

            settings.EndVelocity = 0;

            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            // Each particle starts at size 10 and ends between 100 and 200, so the plume spreads
            // out as it ages.
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;

            settings.MinEndSize = 100;
            settings.MaxEndSize = 200;
        }
    }
}
