// Stand-in for the XNA Framework 3.1, written for this game: the graphics enums.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// These enums declare only a few of XNA's members. Code naming any other member will not
    /// compile against this stub.
    /// </summary>
    public enum SurfaceFormat
    {
        Unknown = -1,
        Color = 1,
        Single, HalfSingle,
    }

    public enum MultiSampleType
    {
        None = 0, FourSamples,
    }

    public enum DepthFormat
    {
        Depth24Stencil8 = 48, Depth24,
    }

    public enum ShaderProfile
    {
        PS_2_0,
        VS_2_0,
    }

    public enum TextureFilter { Linear, Anisotropic }
    public enum TextureAddressMode { Wrap = 1 }
    public enum CullMode { None = 1, CullCounterClockwiseFace }

    public enum Blend
    {
        Zero = 1, One, SourceAlpha, InverseSourceAlpha,
    }

    public enum BlendFunction { Add = 1 }
    public enum CompareFunction { Greater, Always }

    public enum PrimitiveType { PointList = 1, LineStrip, TriangleList }

    [Flags]
    public enum BufferUsage { None = 0, WriteOnly = 8 }

    public enum IndexElementSize { SixteenBits, ThirtyTwoBits }

    public enum VertexElementFormat
    {
        Single = 0, Vector2, Vector3, Color,
    }

    public enum VertexElementMethod { Default = 0 }

    public enum VertexElementUsage
    {
        Position = 0, Normal, TextureCoordinate, Tangent, Binormal,
        Color = 10,
    }

    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { SaveState }

    [Flags]
    public enum SpriteEffects { None = 0 }

    [Flags]
    public enum ClearOptions { DepthBuffer = 2 }

    public enum DeviceType { Hardware = 1 }

    [Flags]
    public enum TextureUsage { None = 0, Linear = 1073741824 }

    [Flags]
    public enum QueryUsages { None = 0 }

    public enum ResourceType { RenderTarget }
}
