/*
 * Sets up a small fire particle effect using the "fire" texture. Particles live about one second,
 * drift upward and stay faint while they grow from size 10 to size 40.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating the fire effect.
    /// </summary>
    class FuegoItem : ParticleSystem
    {

        public FuegoItem(cBase dBase): base(dBase)
        { 
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";


            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(1);

            // Randomises how long each particle lives around the one-second duration.
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1.5f;

            // A range from -1 to 1 lets particles start moving either down or up.
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;


            // Positive Y gravity pushes particles upward, like rising flame.
            settings.Gravity = new Vector3(0, 1.5f, 0);

            // Alpha ranges from 10 to 40 of 255, which keeps the fire mostly transparent.
            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);

            // Start and end sizes use equal min and max, so particle sizes are fixed rather than
            // random.
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;

            settings.MinEndSize = 40;
            settings.MaxEndSize = 40;
        }
    }
}
