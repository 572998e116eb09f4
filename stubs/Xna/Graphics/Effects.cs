// Stand-in for the XNA Framework 3.1, written for this game: effects that take any technique and
// parameter name, keep the values set and have one pass; BasicEffect keeps its properties.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectPool : IDisposable
    {
        public void Dispose() { }
    }

    public sealed class EffectPass
    {
        internal EffectPass(string name) { Name = name; }
        public string Name { get; private set; }
        /// <summary>
        /// Pass Begin and End apply nothing here, where XNA sets the pass's shaders and states on
        /// the device.
        /// </summary>
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly List<EffectPass> passes = new List<EffectPass>();

        internal EffectPassCollection() { passes.Add(new EffectPass("P0")); }

        public int Count { get { return passes.Count; } }
        public EffectPass this[int index] { get { return passes[index]; } }
        public IEnumerator<EffectPass> GetEnumerator() { return passes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return passes.GetEnumerator(); }
    }

    public sealed class EffectTechnique
    {
        private readonly EffectPassCollection passes = new EffectPassCollection();

        internal EffectTechnique(string name) { Name = name; }
        public string Name { get; private set; }
        public EffectPassCollection Passes { get { return passes; } }
    }

    public sealed class EffectTechniqueCollection : IEnumerable<EffectTechnique>
    {
        private readonly List<EffectTechnique> techniques = new List<EffectTechnique>();

        internal EffectTechniqueCollection() { }

        /// <summary>
        /// Any index is filled up with new techniques named Technique1, Technique2 and so on. Index
        /// 2 on an empty collection adds three of them. XNA has only the techniques the compiled
        /// effect declares.
        /// </summary>
        public EffectTechnique this[int index]
        {
            get
            {
                while (techniques.Count <= index) techniques.Add(new EffectTechnique("Technique" + (techniques.Count + 1)));
                return techniques[index];
            }
        }
        /// <summary>
        /// An unknown name adds and keeps a new technique in this stub, unlike XNA, which gives
        /// null for a name the effect does not declare.
        /// </summary>
        public EffectTechnique this[string name]
        {
            get
            {
                foreach (EffectTechnique t in techniques)
                    if (t.Name == name) return t;
                EffectTechnique technique = new EffectTechnique(name);
                techniques.Add(technique);
                return technique;
            }
        }
        public IEnumerator<EffectTechnique> GetEnumerator() { return techniques.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return techniques.GetEnumerator(); }
    }

    public sealed class EffectParameter
    {
        // An array parameter of a placeholder effect has this many elements until an array is set.
        internal const int DefaultElementCount = 15;

        private object value;
        private EffectParameterCollection elements;

        internal EffectParameter(string name) { Name = name; }

        public string Name { get; private set; }
        /// <summary>
        /// The count follows the last array set, or 15 if none was, and not the size the shader
        /// declares as in XNA. When that count changes the list is rebuilt, so element objects
        /// taken earlier, and values set on them, are dropped.
        /// </summary>
        public EffectParameterCollection Elements
        {
            get
            {
                Array array = value as Array;
                int count = array != null ? array.Length : DefaultElementCount;
                if (elements == null || elements.Count != count)
                {
                    elements = new EffectParameterCollection();
                    for (int i = 0; i < count; i++) elements.Add(new EffectParameter(Name + "[" + i + "]"));
                }
                return elements;
            }
        }

        public void SetValue(float value) { this.value = value; }
        public void SetValue(float[] value) { this.value = Copy(value); }
        public void SetValue(Vector2 value) { this.value = value; }
        public void SetValue(Vector2[] value) { this.value = Copy(value); }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Vector4 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Texture value) { this.value = value; }

        private static T[] Copy<T>(T[] array) { return array == null ? null : (T[])array.Clone(); }
    }

    public sealed class EffectParameterCollection : IEnumerable<EffectParameter>
    {
        private readonly List<EffectParameter> parameters = new List<EffectParameter>();

        internal EffectParameterCollection() { }

        internal void Add(EffectParameter parameter) { parameters.Add(parameter); }

        public int Count { get { return parameters.Count; } }
        /// <summary>
        /// An unknown name makes and keeps a new parameter, where XNA gives null, so a misspelt
        /// parameter name goes unnoticed with this stub.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                foreach (EffectParameter p in parameters)
                    if (p.Name == name) return p;
                EffectParameter parameter = new EffectParameter(name);
                parameters.Add(parameter);
                return parameter;
            }
        }
        public IEnumerator<EffectParameter> GetEnumerator() { return parameters.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return parameters.GetEnumerator(); }
    }

    public class Effect : GraphicsResource
    {
        private readonly EffectTechniqueCollection techniques = new EffectTechniqueCollection();
        private readonly EffectParameterCollection parameters = new EffectParameterCollection();
        private EffectTechnique currentTechnique;

        internal Effect(GraphicsDevice graphicsDevice, EffectPool effectPool) : base(graphicsDevice)
        {
            currentTechnique = techniques[0];
        }

        public EffectTechniqueCollection Techniques { get { return techniques; } }
        public EffectParameterCollection Parameters { get { return parameters; } }
        public EffectTechnique CurrentTechnique
        {
            get { return currentTechnique; }
            set { currentTechnique = value; }
        }

        public void Begin() { }
        public void Begin(SaveStateMode saveStateMode) { }
        public void End() { }
    }

    public sealed class BasicDirectionalLight
    {
        internal BasicDirectionalLight() { Direction = Vector3.Down; }
        public bool Enabled { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 DiffuseColor { get; set; }
    }

    public class BasicEffect : Effect
    {
        private readonly BasicDirectionalLight light0 = new BasicDirectionalLight();
        private readonly BasicDirectionalLight light1 = new BasicDirectionalLight();
        private readonly BasicDirectionalLight light2 = new BasicDirectionalLight();

        public BasicEffect(GraphicsDevice device, EffectPool effectPool) : base(device, effectPool)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            DiffuseColor = Vector3.One;
            Alpha = 1f;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public float Alpha { get; set; }
        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public bool TextureEnabled { get; set; }
        public Texture2D Texture { get; set; }
        public bool VertexColorEnabled { get; set; }

        public void EnableDefaultLighting()
        {
            // A plain three-light rig of this stand-in's own: nothing is drawn, the values are only kept.
            LightingEnabled = true;
            AmbientLightColor = new Vector3(0.1f, 0.1f, 0.1f);
            light0.Enabled = true;
            light0.Direction = Vector3.Normalize(new Vector3(-1f, -1f, -1f));
            light0.DiffuseColor = Vector3.One;
            light1.Enabled = true;
            light1.Direction = Vector3.Normalize(new Vector3(1f, 0.5f, 1f));
            light1.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
            light2.Enabled = true;
            light2.Direction = Vector3.Normalize(new Vector3(0.5f, -1f, 0.5f));
            light2.DiffuseColor = new Vector3(0.25f, 0.25f, 0.25f);
        }
    }
}
