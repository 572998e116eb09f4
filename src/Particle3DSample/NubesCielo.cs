/*
 * Sets up a particle system for sky clouds: very large white to sky-blue particles that drift and
 * spin slowly with no gravity, each living five seconds, with up to 20000 alive at once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    class NubesCielo : ParticleSystem
    {
        public NubesCielo(cBase dBase )
            : base(dBase)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "cloud";
            settings.MaxParticles = 20000;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.SkyBlue;

            settings.Duration = TimeSpan.FromSeconds(5);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = -10;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 2;

            // Zero gravity keeps the clouds from sinking or rising on their own, and an end
            // velocity of 1 keeps their speed unchanged over their life.
            settings.Gravity = new Vector3(0, 0, 0);

            settings.EndVelocity = 1;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Start and end sizes are the same fixed value, so a cloud never grows or shrinks
            // while it fades.
            const float tamano = 20000;

            settings.MinStartSize = tamano;
            settings.MaxStartSize = tamano;

            settings.MinEndSize = tamano;
            settings.MaxEndSize = tamano;
        }
    }
}
