/*
 * Defines the per-vertex layout for particles (a position, a velocity, a packed random color and a
 * time) and a matching element table that tells the graphics device where each field sits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace Particle3DSample
{
    /// <summary>
    /// Custom vertex structure for drawing particles.
    /// </summary>
    struct ParticleVertex
    {
        /// <summary>
        /// Matches the offsets in the table below: 12 bytes of position, 12 of velocity, 4 of color
        /// and 4 of time, 32 in all.
        /// </summary>
        public const int SizeInBytes = 32;
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;
        /// <summary>
        /// Velocity is exposed through the Normal usage and Time through TextureCoordinate, and the
        /// offsets must stay in field order.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0,  VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color,   VertexElementMethod.Default, VertexElementUsage.Color,  0),
            new VertexElement(0, 28, VertexElementFormat.Single,  VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }
}
