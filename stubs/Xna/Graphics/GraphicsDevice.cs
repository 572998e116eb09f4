// Stand-in for the XNA Framework 3.1, written for this game: a headless graphics device that draws
// no pixels and keeps the state the game sets (render and sampler states, textures, render
// targets, streams).
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
        public DepthFormat AutoDepthStencilFormat { get; set; }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinDepth;
        public float MaxDepth;

        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            Vector4 v = Vector4.Transform(new Vector4(source, 1f), m);
            if (v.W != 1f && v.W != 0f)
            {
                v.X /= v.W; v.Y /= v.W; v.Z /= v.W;
            }
            return new Vector3((v.X + 1f) * 0.5f * Width + X,
                               (-v.Y + 1f) * 0.5f * Height + Y,
                               v.Z * (MaxDepth - MinDepth) + MinDepth);
        }
    }

    public class DisplayMode
    {
        internal DisplayMode(int width, int height, SurfaceFormat format)
        {
            Width = width; Height = height; Format = format;
        }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public SurfaceFormat Format { get; private set; }
    }

    public sealed class GraphicsAdapter
    {
        private static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

        private GraphicsAdapter() { }

        public static GraphicsAdapter DefaultAdapter { get { return defaultAdapter; } }
        /// <summary>
        /// The mode is fixed at 1280 by 720 in Color format, whatever display is attached. XNA
        /// reports the adapter's actual mode.
        /// </summary>
        public DisplayMode CurrentDisplayMode { get { return new DisplayMode(1280, 720, SurfaceFormat.Color); } }

        public bool CheckDeviceFormat(DeviceType deviceType, SurfaceFormat adapterFormat, TextureUsage usage, QueryUsages queryUsages, ResourceType resourceType, SurfaceFormat checkFormat)
        {
            // Every format, usage and resource type is reported as supported, where XNA asks the
            // device.
            return true;
        }
    }

    public class RenderState
    {
        public RenderState()
        {
            AlphaBlendEnable = false;
            AlphaBlendOperation = BlendFunction.Add;
            SourceBlend = Blend.One;
            DestinationBlend = Blend.Zero;
            AlphaFunction = CompareFunction.Always;
            CullMode = CullMode.CullCounterClockwiseFace;
            DepthBufferWriteEnable = true;
            MultiSampleAntiAlias = true;
        }

        public bool AlphaBlendEnable { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public bool AlphaTestEnable { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public int ReferenceAlpha { get; set; }
        public CullMode CullMode { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public bool MultiSampleAntiAlias { get; set; }
        public bool PointSpriteEnable { get; set; }
    }

    public class SamplerState
    {
        public SamplerState()
        {
            AddressU = TextureAddressMode.Wrap;
            AddressV = TextureAddressMode.Wrap;
            MinFilter = TextureFilter.Linear;
            MagFilter = TextureFilter.Linear;
            MipFilter = TextureFilter.Linear;
            MaxAnisotropy = 1;
        }

        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
        public TextureFilter MinFilter { get; set; }
        public TextureFilter MagFilter { get; set; }
        public TextureFilter MipFilter { get; set; }
        public int MaxAnisotropy { get; set; }
    }

    public sealed class SamplerStateCollection
    {
        private readonly SamplerState[] states = new SamplerState[16];

        internal SamplerStateCollection()
        {
            for (int i = 0; i < states.Length; i++) states[i] = new SamplerState();
        }

        public SamplerState this[int index] { get { return states[index]; } }
    }

    public sealed class TextureCollection
    {
        private readonly Texture[] textures = new Texture[16];

        internal TextureCollection() { }

        public Texture this[int index]
        {
            get { return textures[index]; }
            set { textures[index] = value; }
        }
    }

    public sealed class VertexStream
    {
        internal VertexStream() { }

        public VertexBuffer VertexBuffer { get; private set; }
        public int OffsetInBytes { get; private set; }
        public int VertexStride { get; private set; }

        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride)
        {
            VertexBuffer = vb;
            OffsetInBytes = offsetInBytes;
            VertexStride = vertexStride;
        }
    }

    public sealed class VertexStreamCollection
    {
        private readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
            for (int i = 0; i < streams.Length; i++) streams[i] = new VertexStream();
        }

        public VertexStream this[int index] { get { return streams[index]; } }
    }

    public class GraphicsDevice : IDisposable
    {
        private readonly PresentationParameters presentationParameters;
        private readonly RenderState renderState = new RenderState();
        private readonly SamplerStateCollection samplerStates = new SamplerStateCollection();
        private readonly TextureCollection textures = new TextureCollection();
        private readonly VertexStreamCollection vertices = new VertexStreamCollection();
        private readonly RenderTarget[] renderTargets = new RenderTarget[4];
        private DepthStencilBuffer depthStencilBuffer;
        private Viewport viewport;

        internal GraphicsDevice(PresentationParameters presentationParameters)
        {
            this.presentationParameters = presentationParameters;
            depthStencilBuffer = new DepthStencilBuffer(this, presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight, presentationParameters.AutoDepthStencilFormat);
            ResetViewport();
        }

        internal void ResetViewport()
        {
            viewport = new Viewport();
            viewport.Width = presentationParameters.BackBufferWidth;
            viewport.Height = presentationParameters.BackBufferHeight;
            viewport.MaxDepth = 1f;
        }

        public PresentationParameters PresentationParameters { get { return presentationParameters; } }
        public RenderState RenderState { get { return renderState; } }
        public SamplerStateCollection SamplerStates { get { return samplerStates; } }
        public TextureCollection Textures { get { return textures; } }
        public VertexStreamCollection Vertices { get { return vertices; } }
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public bool IsDisposed { get; private set; }
        public DepthStencilBuffer DepthStencilBuffer
        {
            get { return depthStencilBuffer; }
            set { depthStencilBuffer = value; }
        }
        public Viewport Viewport
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public event EventHandler DeviceReset;
        public event EventHandler DeviceResetting;
        public event EventHandler Disposing;

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            renderTargets[renderTargetIndex] = renderTarget;
            if (renderTargetIndex == 0)
            {
                // As in XNA, setting a target (or the back buffer) resets the viewport to its size.
                if (renderTarget == null) ResetViewport();
                else
                {
                    viewport = new Viewport();
                    viewport.Width = renderTarget.Width;
                    viewport.Height = renderTarget.Height;
                    viewport.MaxDepth = 1f;
                }
            }
        }

        /// <summary>
        /// Clear and the draw calls below do nothing, so no pixel result is ever produced to read
        /// back.
        /// </summary>
        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct { }

        /// <summary>
        /// The resolveTarget is left as it was, where XNA copies the back buffer into it.
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget) { }

        /// <summary>
        /// Stands in for a device reset. The viewport goes back to the full back buffer before both
        /// events are raised, DeviceResetting then DeviceReset. The depth-stencil buffer made in
        /// the constructor keeps its old size even if the back-buffer size has changed, unlike XNA,
        /// which rebuilds the automatic one.
        /// </summary>
        internal void ApplyPresentationParameters()
        {
            ResetViewport();
            if (DeviceResetting != null) DeviceResetting(this, EventArgs.Empty);
            if (DeviceReset != null) DeviceReset(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            if (Disposing != null) Disposing(this, EventArgs.Empty);
            IsDisposed = true;
        }
    }
}
