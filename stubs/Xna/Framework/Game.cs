// Stand-in for the XNA Framework 3.1, written for this game: Game, run headless. Run() reads the
// input script from standard input (Console.In) one line at a time and runs frames of exactly
// 1/60 s of simulated time until Exit() or the end of the input (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA's Game, this stub has no Window, IsActive, IsMouseVisible, TargetElapsedTime or
    /// ResetElapsedTime, so code that uses them will not compile against it.
    /// </summary>
    public class Game : IDisposable
    {
        private static readonly TimeSpan FrameTime = TimeSpan.FromTicks(166667);

        private readonly GameServiceContainer services = new GameServiceContainer();
        private readonly GameComponentCollection components = new GameComponentCollection();
        private readonly List<IUpdateable> updateables = new List<IUpdateable>();
        private readonly List<IDrawable> drawables = new List<IDrawable>();
        private readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        private ContentManager content;
        private bool initialized;
        private bool exitRequested;
        private bool disposed;
        private TimeSpan totalTime = TimeSpan.Zero;

        public Game()
        {
            content = new ContentManager(services);
            components.ComponentAdded += new EventHandler<GameComponentCollectionEventArgs>(ComponentAdded);
            components.ComponentRemoved += new EventHandler<GameComponentCollectionEventArgs>(ComponentRemoved);
        }

        public GameComponentCollection Components { get { return components; } }
        public GameServiceContainer Services { get { return services; } }
        public ContentManager Content
        {
            get { return content; }
            set
            {
                if (value == null) throw new ArgumentNullException();
                content = value;
            }
        }
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                if (service == null) throw new InvalidOperationException("No graphics device service.");
                return service.GraphicsDevice;
            }
        }
        /// <summary>
        /// Stored but never read: each frame always advances by FrameTime whatever this holds,
        /// while XNA switches to a variable step measured from the clock when it is false.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }

        public event EventHandler Exiting;
        public event EventHandler Disposed;

        public void Run()
        {
            TextReader input = Console.In;
            ScreenRecord.Reset();
            InputScript.Set(new List<Keys>(), 0);
            IGraphicsDeviceManager deviceManager = (IGraphicsDeviceManager)services.GetService(typeof(IGraphicsDeviceManager));
            if (deviceManager != null) deviceManager.CreateDevice();
            Initialize();
            initialized = true;
            BeginRun();

            int framesLeft = 0;
            List<Keys> keys = new List<Keys>();
            Buttons buttons = 0;
            while (!exitRequested)
            {
                while (framesLeft == 0 && !exitRequested)
                {
                    string line = input.ReadLine();
                    if (line == null)
                    {
                        Exit();
                        break;
                    }
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    if (line == "shot")
                    {
                        ScreenRecord.PrintLastFrame(Console.Out);
                        continue;
                    }
                    string[] tokens = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    int frames;
                    if (!int.TryParse(tokens[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out frames) || frames < 0)
                    {
                        Console.Error.WriteLine("input: skipped line (no frame count): " + line);
                        continue;
                    }
                    keys.Clear();
                    buttons = 0;
                    for (int i = 1; i < tokens.Length; i++)
                    {
                        Keys key;
                        Buttons button;
                        if (tokens[i].StartsWith("Pad.") && Enum.TryParse<Buttons>(tokens[i].Substring(4), false, out button)
                            && Enum.IsDefined(typeof(Buttons), button))
                            buttons |= button;
                        else if (Enum.TryParse<Keys>(tokens[i], false, out key) && Enum.IsDefined(typeof(Keys), key) && !char.IsDigit(tokens[i][0]))
                            keys.Add(key);
                        else
                            Console.Error.WriteLine("input: skipped unknown token: " + tokens[i]);
                    }
                    framesLeft = frames;
                }
                if (exitRequested) break;

                InputScript.Set(keys, buttons);
                framesLeft--;
                Tick();
            }

            EndRun();
            OnExiting(this, EventArgs.Empty);
        }

        private void Tick()
        {
            totalTime += FrameTime;
            // Both real-time arguments get the same simulated values as game time, so elapsed real
            // time always equals the fixed frame step here, unlike XNA, which measures real time
            // from the clock.
            GameTime gameTime = new GameTime(totalTime, FrameTime, totalTime, FrameTime);
            Update(gameTime);
            if (exitRequested) return;
            if (BeginDraw())
            {
                ScreenRecord.BeginFrame();
                Draw(gameTime);
                ScreenRecord.EndFrame();
                EndDraw();
            }
        }

        public void Exit() { exitRequested = true; }

        protected virtual void Initialize()
        {
            while (notYetInitialized.Count != 0)
            {
                IGameComponent component = notYetInitialized[0];
                notYetInitialized.RemoveAt(0);
                component.Initialize();
            }
            // From here on (LoadContent included) a component is initialised as it is added.
            initialized = true;
            LoadContent();
        }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void BeginRun() { }
        protected virtual void EndRun() { }
        protected virtual bool BeginDraw() { return true; }
        protected virtual void EndDraw() { }

        protected virtual void Update(GameTime gameTime)
        {
            List<IUpdateable> list = new List<IUpdateable>(updateables);
            list.Sort(delegate (IUpdateable a, IUpdateable b) { return a.UpdateOrder.CompareTo(b.UpdateOrder); });
            foreach (IUpdateable updateable in list)
                if (updateable.Enabled) updateable.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            List<IDrawable> list = new List<IDrawable>(drawables);
            list.Sort(delegate (IDrawable a, IDrawable b) { return a.DrawOrder.CompareTo(b.DrawOrder); });
            foreach (IDrawable drawable in list)
                if (drawable.Visible) drawable.Draw(gameTime);
        }

        protected virtual void OnExiting(object sender, EventArgs args)
        {
            if (Exiting != null) Exiting(this, args);
        }

        private void ComponentAdded(object sender, GameComponentCollectionEventArgs e)
        {
            if (initialized) e.GameComponent.Initialize();
            else notYetInitialized.Add(e.GameComponent);
            IUpdateable updateable = e.GameComponent as IUpdateable;
            if (updateable != null) updateables.Add(updateable);
            IDrawable drawable = e.GameComponent as IDrawable;
            if (drawable != null) drawables.Add(drawable);
        }

        private void ComponentRemoved(object sender, GameComponentCollectionEventArgs e)
        {
            notYetInitialized.Remove(e.GameComponent);
            IUpdateable updateable = e.GameComponent as IUpdateable;
            if (updateable != null) updateables.Remove(updateable);
            IDrawable drawable = e.GameComponent as IDrawable;
            if (drawable != null) drawables.Remove(drawable);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            disposed = true;
            if (disposing)
            {
                foreach (IGameComponent component in new List<IGameComponent>(components))
                {
                    IDisposable d = component as IDisposable;
                    if (d != null) d.Dispose();
                }
                IDisposable manager = services.GetService(typeof(IGraphicsDeviceManager)) as IDisposable;
                if (manager != null) manager.Dispose();
                if (Disposed != null) Disposed(this, EventArgs.Empty);
            }
        }
    }

    public interface IGraphicsDeviceManager
    {
        void CreateDevice();
    }
}
