/*
 * Configures a small yellow spark effect on top of ParticleSystem, which calls InitializeSettings
 * to fill in its settings. At most 20 particles live 1.5 seconds each, start with speeds from 0 to
 * 2 under no gravity, spin either way with rotate speed up to 1, and grow from 2–6 to 24–40 in
 * size.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Custom particle system for creating yellow sparks.
    /// </summary>
    class HumoEstrelladoEstrellas : ParticleSystem
    {

        public HumoEstrelladoEstrellas(cBase dBase) : base(dBase) { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "sparks";

            settings.MaxParticles = 20;

            // Equal minimum and maximum keep every spark the same yellow.
            settings.MinColor = Color.Yellow;
            settings.MaxColor = Color.Yellow;

            settings.Duration = TimeSpan.FromSeconds(1.5);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 2;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 2;

            // No gravity.
            settings.Gravity = new Vector3(0, 0, 0);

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
