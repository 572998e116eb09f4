// Stand-in for the XNA Framework 3.1, written for this game: the graphics enums.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Unknown = -1,
        Color = 1, Bgr32, Bgra1010102, Rgba32, Rgb32, Rgba1010102, Rg32, Rgba64, Bgr565, Bgra5551, Bgr555, Bgra4444,
        Bgr444, Bgra2338, Alpha8, Bgr233, Bgr24, NormalizedByte2, NormalizedByte4, NormalizedShort2, NormalizedShort4,
        Single, Vector2, Vector4, HalfSingle, HalfVector2, HalfVector4, Dxt1, Dxt2, Dxt3, Dxt4, Dxt5,
        Luminance8, Luminance16, LuminanceAlpha8, LuminanceAlpha16, Palette8, PaletteAlpha16,
        NormalizedLuminance16, NormalizedLuminance32, NormalizedAlpha1010102, NormalizedByte2Computed,
        VideoYuYv, VideoUyVy, VideoGrGb, VideoRgBg, Multi2Bgra32,
        Depth24Stencil8, Depth24Stencil8Single, Depth24Stencil4, Depth24, Depth32, Depth16, Depth15Stencil1,
    }

    public enum MultiSampleType
    {
        None = 0, NonMaskable, TwoSamples, ThreeSamples, FourSamples, FiveSamples, SixSamples, SevenSamples,
        EightSamples, NineSamples, TenSamples, ElevenSamples, TwelveSamples, ThirteenSamples, FourteenSamples,
        FifteenSamples, SixteenSamples,
    }

    public enum DepthFormat
    {
        Unknown = -1, Depth24Stencil8 = 48, Depth24Stencil8Single, Depth24Stencil4, Depth24, Depth32, Depth16 = 54, Depth15Stencil1 = 56,
    }

    public enum ShaderProfile
    {
        PS_1_1, PS_1_2, PS_1_3, PS_1_4, PS_2_0, PS_2_A, PS_2_B, PS_2_SW, PS_3_0, XPS_3_0,
        VS_1_1, VS_2_0, VS_2_A, VS_2_SW, VS_3_0, XVS_3_0, Unknown,
    }

    public enum TextureFilter { None, Point, Linear, Anisotropic, PyramidalQuad, GaussianQuad }
    public enum TextureAddressMode { Wrap = 1, Mirror, Clamp, Border, MirrorOnce }
    public enum CullMode { None = 1, Clockwise, CullClockwiseFace = 2, CullCounterClockwiseFace }

    public enum Blend
    {
        Zero = 1, One, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha, DestinationAlpha,
        InverseDestinationAlpha, DestinationColor, InverseDestinationColor, SourceAlphaSaturation,
        BothInverseSourceAlpha = 13, BlendFactor, InverseBlendFactor,
    }

    public enum BlendFunction { Add = 1, Subtract, ReverseSubtract, Min, Max }
    public enum CompareFunction { Never = 1, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }

    public enum PrimitiveType { PointList = 1, LineList, LineStrip, TriangleList, TriangleStrip, TriangleFan }

    [Flags]
    public enum BufferUsage { None = 0, WriteOnly = 8, Points = 64 }

    public enum IndexElementSize { SixteenBits, ThirtyTwoBits }

    public enum VertexElementFormat
    {
        Single = 0, Vector2, Vector3, Vector4, Color, Byte4, Short2, Short4, Rgba32, NormalizedShort2, NormalizedShort4,
        Rg32, Rgba64, UInt101010, Normalized101010, HalfVector2, HalfVector4, Unused = 17,
    }

    public enum VertexElementMethod { Default = 0, UV = 4, LookUp = 5, LookUpPresampled = 6 }

    public enum VertexElementUsage
    {
        Position = 0, BlendWeight, BlendIndices, Normal, PointSize, TextureCoordinate, Tangent, Binormal,
        TessellateFactor, Color = 10, Fog, Depth, Sample,
    }

    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }

    [Flags]
    public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }

    [Flags]
    public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }

    public enum DeviceType { Hardware = 1, Reference = 2, NullReference = 4 }

    [Flags]
    public enum TextureUsage { None = 0, AutoGenerateMipMap = 1024, Linear = 1073741824, Tiled = -2147483648 }

    [Flags]
    public enum QueryUsages { None = 0, Filter = 131072, PostPixelShaderBlending = 524288, SrgbRead = 65536, SrgbWrite = 262144, VertexTexture = 1048576, WrapAndMip = 2097152 }

    public enum ResourceType { DepthStencilBuffer = 1, Texture3DVolume, Texture2D, Texture3D, TextureCube, VertexBuffer, IndexBuffer, RenderTarget }

    public enum SwapEffect { Default = 1, Discard = 1, Flip, Copy }
}
