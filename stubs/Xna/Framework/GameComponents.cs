// Stand-in for the XNA Framework 3.1, written for this game: game components, services and GameTime.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
        event EventHandler EnabledChanged;
        event EventHandler UpdateOrderChanged;
    }

    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
        event EventHandler VisibleChanged;
        event EventHandler DrawOrderChanged;
    }

    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        private readonly Game game;
        private bool enabled = true;
        private int updateOrder;

        public GameComponent(Game game) { this.game = game; }

        public Game Game { get { return game; } }
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    OnEnabledChanged(this, EventArgs.Empty);
                }
            }
        }
        public int UpdateOrder
        {
            get { return updateOrder; }
            set
            {
                if (updateOrder != value)
                {
                    updateOrder = value;
                    OnUpdateOrderChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler EnabledChanged;
        public event EventHandler UpdateOrderChanged;
        public event EventHandler Disposed;

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }

        protected virtual void OnEnabledChanged(object sender, EventArgs args)
        {
            if (EnabledChanged != null) EnabledChanged(this, args);
        }
        protected virtual void OnUpdateOrderChanged(object sender, EventArgs args)
        {
            if (UpdateOrderChanged != null) UpdateOrderChanged(this, args);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (game != null) game.Components.Remove(this);
                if (Disposed != null) Disposed(this, EventArgs.Empty);
            }
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool visible = true;
        private int drawOrder;
        private bool initialized;

        public DrawableGameComponent(Game game) : base(game) { }

        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    OnVisibleChanged(this, EventArgs.Empty);
                }
            }
        }
        public int DrawOrder
        {
            get { return drawOrder; }
            set
            {
                if (drawOrder != value)
                {
                    drawOrder = value;
                    OnDrawOrderChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler VisibleChanged;
        public event EventHandler DrawOrderChanged;

        public override void Initialize()
        {
            base.Initialize();
            if (!initialized)
            {
                initialized = true;
                LoadContent();
            }
        }
        public virtual void Draw(GameTime gameTime) { }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void OnVisibleChanged(object sender, EventArgs args)
        {
            if (VisibleChanged != null) VisibleChanged(this, args);
        }
        protected virtual void OnDrawOrderChanged(object sender, EventArgs args)
        {
            if (DrawOrderChanged != null) DrawOrderChanged(this, args);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && initialized) UnloadContent();
            base.Dispose(disposing);
        }
    }

    public class GameComponentCollectionEventArgs : EventArgs
    {
        private readonly IGameComponent component;
        public GameComponentCollectionEventArgs(IGameComponent gameComponent) { component = gameComponent; }
        public IGameComponent GameComponent { get { return component; } }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        public event EventHandler<GameComponentCollectionEventArgs> ComponentAdded;
        public event EventHandler<GameComponentCollectionEventArgs> ComponentRemoved;

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (IndexOf(item) != -1) throw new ArgumentException("Cannot add the same game component to a game component collection multiple times.");
            base.InsertItem(index, item);
            if (item != null && ComponentAdded != null) ComponentAdded(this, new GameComponentCollectionEventArgs(item));
        }
        protected override void RemoveItem(int index)
        {
            IGameComponent item = this[index];
            base.RemoveItem(index);
            if (item != null && ComponentRemoved != null) ComponentRemoved(this, new GameComponentCollectionEventArgs(item));
        }
        protected override void ClearItems()
        {
            List<IGameComponent> items = new List<IGameComponent>(this);
            base.ClearItems();
            foreach (IGameComponent item in items)
                if (ComponentRemoved != null) ComponentRemoved(this, new GameComponentCollectionEventArgs(item));
        }
        protected override void SetItem(int index, IGameComponent item)
        {
            throw new NotSupportedException();
        }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Dictionary.Add throws on a null or duplicate type as XNA does, but a null provider or
        /// one that is not an instance of the type is stored here without complaint, where XNA
        /// throws; there is also no RemoveService.
        /// </summary>
        public void AddService(Type type, object provider) { services.Add(type, provider); }
        public object GetService(Type serviceType)
        {
            object service;
            services.TryGetValue(serviceType, out service);
            return service;
        }
    }

    public class GameTime
    {
        private TimeSpan elapsedRealTime, totalGameTime, elapsedGameTime;

        /// <summary>
        /// XNA 3.1's GameTime also exposes TotalRealTime and IsRunningSlowly; this stub drops the
        /// totalRealTime argument and has no IsRunningSlowly property.
        /// </summary>
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.elapsedRealTime = elapsedRealTime;
            this.totalGameTime = totalGameTime;
            this.elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedRealTime { get { return elapsedRealTime; } }
        public TimeSpan TotalGameTime { get { return totalGameTime; } }
        public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
    }
}
