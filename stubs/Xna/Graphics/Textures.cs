// Stand-in for the XNA Framework 3.1, written for this game: graphics resources and textures
// (blank; a loaded texture is 1x1 and named after its asset).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        /// <summary>
        /// The device argument is ignored and kept nowhere, so these resources have no
        /// GraphicsDevice property, unlike XNA's GraphicsResource.
        /// </summary>
        internal GraphicsResource(GraphicsDevice graphicsDevice) { }

        public string Name { get; set; }
        public bool IsDisposed { get; private set; }

        public event EventHandler Disposing;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed) return;
            if (disposing && Disposing != null) Disposing(this, EventArgs.Empty);
            IsDisposed = true;
        }
        public override string ToString() { return Name ?? base.ToString(); }
    }

    public abstract class Texture : GraphicsResource
    {
        internal Texture(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }

        public SurfaceFormat Format { get; internal set; }
        public int LevelCount { get; internal set; }
        public TextureUsage TextureUsage { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(graphicsDevice, width, height, 1, TextureUsage.None, SurfaceFormat.Color) { }
        /// <summary>
        /// Width and height are ignored, so this Texture2D has no Width or Height to read back,
        /// unlike XNA's. numberLevels is stored as given, whereas XNA treats 0 as a full mipmap
        /// chain.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : base(graphicsDevice)
        {
            LevelCount = numberLevels;
            TextureUsage = usage;
            Format = format;
        }
    }

    public class Texture3D : Texture
    {
        public Texture3D(GraphicsDevice graphicsDevice, int width, int height, int depth, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : base(graphicsDevice)
        {
            Width = width; Height = height; Depth = depth;
            LevelCount = numberLevels; TextureUsage = usage; Format = format;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Depth { get; private set; }
    }

    public class TextureCube : Texture
    {
        public TextureCube(GraphicsDevice graphicsDevice, int size, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : base(graphicsDevice)
        {
            Size = size;
            LevelCount = numberLevels; TextureUsage = usage; Format = format;
        }

        public int Size { get; private set; }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height, numberLevels, TextureUsage.None, format)
        {
            Name = "ResolveTexture2D";
        }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        internal RenderTarget(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : base(graphicsDevice)
        {
            Width = width; Height = height; Format = format;
            MultiSampleType = multiSampleType; MultiSampleQuality = multiSampleQuality;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public SurfaceFormat Format { get; private set; }
        public MultiSampleType MultiSampleType { get; private set; }
        public int MultiSampleQuality { get; private set; }
    }

    public class RenderTarget2D : RenderTarget
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : this(graphicsDevice, width, height, numberLevels, format, MultiSampleType.None, 0) { }
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : base(graphicsDevice, width, height, numberLevels, format, multiSampleType, multiSampleQuality)
        {
            Name = "RenderTarget2D";
            texture = new Texture2D(graphicsDevice, width, height, numberLevels, TextureUsage.None, format);
            texture.Name = "RenderTarget2D";
        }

        /// <summary>
        /// Returns the same empty texture on every call. Nothing drawn to the target ever reaches
        /// it, unlike XNA, where it holds the target's rendered contents.
        /// </summary>
        public Texture2D GetTexture() { return texture; }
    }

    public class DepthStencilBuffer : GraphicsResource
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format)
            : this(graphicsDevice, width, height, format, MultiSampleType.None, 0) { }
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : base(graphicsDevice)
        {
            Width = width; Height = height; Format = format;
            MultiSampleType = multiSampleType; MultiSampleQuality = multiSampleQuality;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public DepthFormat Format { get; private set; }
        public MultiSampleType MultiSampleType { get; private set; }
        public int MultiSampleQuality { get; private set; }
    }
}
