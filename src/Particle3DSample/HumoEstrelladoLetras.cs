/*
 * Sets up a particle system for blue sparks: at most 20 particles at once, each living 1.5
 * seconds, spinning slowly with no gravity, growing from 2–6 to 24–40 units and speeding up as
 * they age.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    class HumoEstrelladoLetras : ParticleSystem
    {
        public HumoEstrelladoLetras(cBase dBase )
            : base(dBase)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "sparks";
            settings.MaxParticles = 20;

            settings.MinColor = Color.Blue;
            settings.MaxColor = Color.Blue;

            settings.Duration = TimeSpan.FromSeconds(1.5);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 2;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 2;

            settings.Gravity = new Vector3(0, 0, 0);

            // An end velocity of 10 makes each particle reach ten times its starting speed by the
            // end of its life.
            settings.EndVelocity = 10;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 6;

            settings.MinEndSize = 24;
            settings.MaxEndSize = 40;
        }
    }
}
