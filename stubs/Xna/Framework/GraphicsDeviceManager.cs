// Stand-in for the XNA Framework 3.1, written for this game: GraphicsDeviceManager, which builds
// the headless graphics device when the game runs and applies the preferred back buffer size.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager : IGraphicsDeviceService, IGraphicsDeviceManager, IDisposable
    {
        public static readonly int DefaultBackBufferWidth = 800;
        public static readonly int DefaultBackBufferHeight = 600;

        private GraphicsDevice device;

        public GraphicsDeviceManager(Game game)
        {
            if (game == null) throw new ArgumentNullException("game");
            PreferredBackBufferWidth = DefaultBackBufferWidth;
            PreferredBackBufferHeight = DefaultBackBufferHeight;
            PreferredBackBufferFormat = SurfaceFormat.Color;
            PreferredDepthStencilFormat = DepthFormat.Depth24;
            game.Services.AddService(typeof(IGraphicsDeviceManager), this);
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public GraphicsDevice GraphicsDevice { get { return device; } }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public SurfaceFormat PreferredBackBufferFormat { get; set; }
        public DepthFormat PreferredDepthStencilFormat { get; set; }
        /// <summary>
        /// PreferMultiSampling, SynchronizeWithVerticalRetrace and the two shader profiles are
        /// stored but never read when the device is built or changed, while XNA applies them to the
        /// device settings; IsFullScreen and ToggleFullScreen are also absent.
        /// </summary>
        public bool PreferMultiSampling { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }
        public ShaderProfile MinimumVertexShaderProfile { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }

        public event EventHandler DeviceCreated;
        public event EventHandler DeviceDisposing;
        public event EventHandler DeviceReset;
        public event EventHandler DeviceResetting;
        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        void IGraphicsDeviceManager.CreateDevice()
        {
            PresentationParameters pp = new PresentationParameters();
            pp.BackBufferWidth = PreferredBackBufferWidth;
            pp.BackBufferHeight = PreferredBackBufferHeight;
            pp.BackBufferFormat = PreferredBackBufferFormat;
            pp.AutoDepthStencilFormat = PreferredDepthStencilFormat;
            if (PreparingDeviceSettings != null)
                PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(new GraphicsDeviceInformation(pp)));
            device = new GraphicsDevice(pp);
            if (DeviceCreated != null) DeviceCreated(this, EventArgs.Empty);
        }

        public void ApplyChanges()
        {
            if (device == null) return;
            if (DeviceResetting != null) DeviceResetting(this, EventArgs.Empty);
            PresentationParameters pp = device.PresentationParameters;
            pp.BackBufferWidth = PreferredBackBufferWidth;
            pp.BackBufferHeight = PreferredBackBufferHeight;
            pp.BackBufferFormat = PreferredBackBufferFormat;
            pp.AutoDepthStencilFormat = PreferredDepthStencilFormat;
            device.ApplyPresentationParameters();
            if (DeviceReset != null) DeviceReset(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (device != null)
            {
                if (DeviceDisposing != null) DeviceDisposing(this, EventArgs.Empty);
                device.Dispose();
                device = null;
            }
        }
    }

    public class GraphicsDeviceInformation
    {
        internal GraphicsDeviceInformation(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            Adapter = GraphicsAdapter.DefaultAdapter;
            DeviceType = DeviceType.Hardware;
        }
        public GraphicsAdapter Adapter { get; set; }
        public DeviceType DeviceType { get; set; }
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            GraphicsDeviceInformation = graphicsDeviceInformation;
        }
        public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
    }
}
