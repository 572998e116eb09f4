// Stand-in for the XNA Framework 3.1, written for this game: the content manager. The game's art
// is not part of the code, so every asset loads as a blank placeholder named after it; any other
// type is read by the game's own ContentTypeReader<T> from an all-zero stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager : IDisposable
    {
        private readonly IServiceProvider serviceProvider;
        private readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();
        private string rootDirectory = string.Empty;

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, string.Empty) { }
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
            this.serviceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                rootDirectory = value;
            }
        }

        public virtual T Load<T>(string assetName)
        {
            if (assetName == null) throw new ArgumentNullException("assetName");
            object asset;
            if (loadedAssets.TryGetValue(assetName, out asset))
            {
                if (!(asset is T)) throw new ContentLoadException("Asset " + assetName + " was loaded as " + asset.GetType().Name + ", not " + typeof(T).Name + ".");
                return (T)asset;
            }
            T result = ReadAsset<T>(assetName);
            loadedAssets[assetName] = result;
            return result;
        }

        protected T ReadAsset<T>(string assetName)
        {
            // Nothing is read from disk here, and RootDirectory goes unused; XNA opens the asset's
            // compiled file under the root directory and throws ContentLoadException when it is
            // missing.
            return (T)CreatePlaceholder(typeof(T), assetName);
        }

        private GraphicsDevice Device
        {
            get
            {
                IGraphicsDeviceService service = serviceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                return service == null ? null : service.GraphicsDevice;
            }
        }

        private object CreatePlaceholder(Type type, string assetName)
        {
            GraphicsDevice device = Device;
            if (type.IsAssignableFrom(typeof(Texture2D)))
            {
                Texture2D texture = new Texture2D(device, 1, 1);
                texture.Name = assetName;
                return texture;
            }
            if (type == typeof(Texture3D))
            {
                Texture3D texture = new Texture3D(device, 1, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
                texture.Name = assetName;
                return texture;
            }
            if (type == typeof(TextureCube))
            {
                TextureCube texture = new TextureCube(device, 1, 1, TextureUsage.None, SurfaceFormat.Color);
                texture.Name = assetName;
                return texture;
            }
            if (type == typeof(Effect))
            {
                Effect effect = new Effect(device, null);
                effect.Name = assetName;
                return effect;
            }
            if (type == typeof(BasicEffect))
            {
                BasicEffect effect = new BasicEffect(device, null);
                effect.Name = assetName;
                return effect;
            }
            if (type == typeof(Model)) return Model.CreatePlaceholder(device, assetName);
            if (type == typeof(SpriteFont)) return new SpriteFont();

            // Unlike XNA, which uses the reader named in the asset's file, the reader is picked by
            // the asked-for type alone, and it reads only zeros, so every number it reads is 0 and
            // it never meets the end of its input.
            ContentTypeReader reader = FindReader(type);
            if (reader == null) throw new ContentLoadException("No ContentTypeReader for " + type.FullName + " (asset " + assetName + ").");
            using (ContentReader input = new ContentReader(new ZeroStream()))
            {
                return reader.Read(input, null);
            }
        }

        // As XNA does, finds the reader for a type among the loaded assemblies: the subclass of
        // ContentTypeReader<T> whose T is the type asked for.
        private static ContentTypeReader FindReader(Type type)
        {
            Type wanted = typeof(ContentTypeReader<>).MakeGenericType(type);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || t.IsAbstract || t.ContainsGenericParameters) continue;
                    if (wanted.IsAssignableFrom(t)) return (ContentTypeReader)Activator.CreateInstance(t, true);
                }
            }
            return null;
        }

        public virtual void Unload()
        {
            foreach (object asset in loadedAssets.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null) disposable.Dispose();
            }
            loadedAssets.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing) Unload();
        }

        // A stream of zeros without end.
        private sealed class ZeroStream : Stream
        {
            private long position;
            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position
            {
                get { return position; }
                set { throw new NotSupportedException(); }
            }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count)
            {
                Array.Clear(buffer, offset, count);
                position += count;
                return count;
            }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }
    }

    public sealed class ContentReader : BinaryReader
    {
        internal ContentReader(Stream input) : base(input) { }

        public Matrix ReadMatrix()
        {
            Matrix m;
            m.M11 = ReadSingle(); m.M12 = ReadSingle(); m.M13 = ReadSingle(); m.M14 = ReadSingle();
            m.M21 = ReadSingle(); m.M22 = ReadSingle(); m.M23 = ReadSingle(); m.M24 = ReadSingle();
            m.M31 = ReadSingle(); m.M32 = ReadSingle(); m.M33 = ReadSingle(); m.M34 = ReadSingle();
            m.M41 = ReadSingle(); m.M42 = ReadSingle(); m.M43 = ReadSingle(); m.M44 = ReadSingle();
            return m;
        }
    }

    public abstract class ContentTypeReader
    {
        protected internal abstract object Read(ContentReader input, object existingInstance);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {

        protected internal override object Read(ContentReader input, object existingInstance)
        {
            return Read(input, existingInstance == null ? default(T) : (T)existingInstance);
        }

        protected abstract T Read(ContentReader input, T existingInstance);
    }
}
