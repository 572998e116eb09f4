/*
 * Sets up the smoke behind a car with the turbo on. The driver's own turbo (turboManual true)
 * gives a big blue-white blast; the turbo of a speed arrow (false) gives a thinner orange one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for the smoke of the car turbo.
    /// </summary>
    class HumoCocheTurbo : ParticleSystem
    {

        private Color c1;
        private Color c2;
        private float tamanoFinal;

        public HumoCocheTurbo(cBase dBase, bool turboManual) : base(dBase)
        {
            if (turboManual)
            {
                this.c1 = Color.SkyBlue;
                this.c2 = Color.White;
                this.tamanoFinal = 14;
            }
            else
            {
                this.c1 = Color.Orange;
                this.c2 = Color.Yellow;
                this.tamanoFinal = 9;
            }
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 900;

            settings.MinColor = c1;
            settings.MaxColor = c2;

            settings.Duration = TimeSpan.FromSeconds(0.5f);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 3;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 1;

            settings.Gravity = new Vector3(0, 0, 0);

            settings.EndVelocity = 0;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 1;

            settings.MinEndSize = tamanoFinal - 4;
            settings.MaxEndSize = tamanoFinal;
        }
    }
}
