/*
 * Produces wheel smoke whose colour range and transparency come from the caller. The constructor
 * stores both colours with a shared alpha taken from the fade value, and InitializeSettings uses
 * them as the color range. Particles spread only sideways and grow quickly from tiny to large over
 * half a second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for the smoke of the car wheels.
    /// </summary>
    class HumoRuedasCoche : ParticleSystem
    {

        private Color c1;
        private Color c2;

        /// <summary>
        /// Fade is scaled to a byte alpha; for example, 0.5 gives 127 and 1 gives 255.
        /// </summary>
        public HumoRuedasCoche(cBase dBase,Color c1,Color c2,float fade): base(dBase) 
        {

            // The caller's own alpha is dropped and replaced by the fade-based value.
            this.c1=new Color(c1.R,c1.G,c1.B,(byte)(fade*255f));
            this.c2=new Color(c2.R,c2.G,c2.B,(byte)(fade*255f));

        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 900;

            settings.MinColor=c1;
            settings.MaxColor=c2;

            settings.Duration = TimeSpan.FromSeconds(0.5f);
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 5;

            // Zero vertical velocity and zero gravity keep the smoke in the plane it was emitted
            // in.
            settings.MinVerticalVelocity =0;
            settings.MaxVerticalVelocity = 0;

            settings.Gravity = new Vector3(0, 0, 0);

            settings.EndVelocity = 0;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // Particles start almost invisible at 0.1 and grow to 9 to 13, so the puff swells
            // outward.
            settings.MinStartSize = 0.1f; 
            settings.MaxStartSize = 0.1f;

            settings.MinEndSize = 9f;
            settings.MaxEndSize = 13;
        }
    }
}
