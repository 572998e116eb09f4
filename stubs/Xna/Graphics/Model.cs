// Stand-in for the XNA Framework 3.1, written for this game: Model, its bones, meshes and parts.
// A loaded model is the placeholder the content manager builds (one bone, one mesh, one part).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class ModelBone
    {
        internal ModelBone(string name, int index, Matrix transform, ModelBone parent)
        {
            Name = name;
            Index = index;
            Transform = transform;
            Parent = parent;
        }

        public string Name { get; private set; }
        public int Index { get; private set; }
        public Matrix Transform { get; set; }
        public ModelBone Parent { get; private set; }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list) : base(list) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }

    public sealed class ModelMeshPart
    {
        private Effect effect;

        internal ModelMeshPart() { }

        internal ModelMesh Mesh { get; set; }
        public Effect Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                if (Mesh != null) Mesh.RefreshEffects();
            }
        }
        public int StreamOffset { get; internal set; }
        public int VertexStride { get; internal set; }
        public int BaseVertex { get; internal set; }
        public int NumVertices { get; internal set; }
        public int StartIndex { get; internal set; }
        public int PrimitiveCount { get; internal set; }
        public VertexDeclaration VertexDeclaration { get; internal set; }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list) : base(list) { }
    }

    public sealed class ModelMesh
    {
        private readonly List<Effect> effects = new List<Effect>();
        private readonly List<ModelMeshPart> parts;

        internal ModelMesh(string name, ModelBone parentBone, BoundingSphere boundingSphere, VertexBuffer vertexBuffer, IndexBuffer indexBuffer, List<ModelMeshPart> parts)
        {
            Name = name;
            ParentBone = parentBone;
            BoundingSphere = boundingSphere;
            VertexBuffer = vertexBuffer;
            IndexBuffer = indexBuffer;
            this.parts = parts;
            MeshParts = new ModelMeshPartCollection(parts);
            Effects = new ModelEffectCollection(effects);
            foreach (ModelMeshPart part in parts) part.Mesh = this;
            RefreshEffects();
        }

        internal void RefreshEffects()
        {
            effects.Clear();
            foreach (ModelMeshPart part in parts)
                if (part.Effect != null && !effects.Contains(part.Effect)) effects.Add(part.Effect);
        }

        public string Name { get; private set; }
        public ModelBone ParentBone { get; private set; }
        public BoundingSphere BoundingSphere { get; private set; }
        public VertexBuffer VertexBuffer { get; private set; }
        public IndexBuffer IndexBuffer { get; private set; }
        public ModelMeshPartCollection MeshParts { get; private set; }
        public ModelEffectCollection Effects { get; private set; }

        /// <summary>
        /// Draws nothing in this stub, whereas XNA's ModelMesh.Draw renders each mesh part with
        /// that part's effect.
        /// </summary>
        public void Draw() { }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
    }

    public sealed class Model
    {
        internal Model(List<ModelBone> bones, List<ModelMesh> meshes)
        {
            Bones = new ModelBoneCollection(bones);
            Meshes = new ModelMeshCollection(meshes);
            Root = bones[0];
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public ModelBone Root { get; private set; }
        public object Tag { get; set; }

        /// <summary>
        /// Unlike XNA, which throws ArgumentNullException for a null array and
        /// ArgumentOutOfRangeException for one shorter than Bones.Count, this stub does not check
        /// the array first. A null array throws NullReferenceException, and a short one throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
            {
                ModelBone bone = Bones[i];
                destinationBoneTransforms[i] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }

        // The placeholder for any model asset: one flat square of two triangles on the ground
        // plane (y = 0), 200000 units on a side, centred on the origin, with a BasicEffect.
        internal static Model CreatePlaceholder(GraphicsDevice device, string assetName)
        {
            const float half = 100000f;
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[]
            {
                new VertexPositionNormalTexture(new Vector3(-half, 0f, -half), Vector3.Up, new Vector2(0f, 0f)),
                new VertexPositionNormalTexture(new Vector3(half, 0f, -half), Vector3.Up, new Vector2(1f, 0f)),
                new VertexPositionNormalTexture(new Vector3(half, 0f, half), Vector3.Up, new Vector2(1f, 1f)),
                new VertexPositionNormalTexture(new Vector3(-half, 0f, half), Vector3.Up, new Vector2(0f, 1f)),
            };
            // Clockwise seen from above, XNA's front-face winding.
            short[] indices = new short[] { 0, 1, 2, 0, 2, 3 };

            VertexBuffer vertexBuffer = new VertexBuffer(device, VertexPositionNormalTexture.SizeInBytes * vertices.Length, BufferUsage.None);
            vertexBuffer.SetData(vertices);
            IndexBuffer indexBuffer = new IndexBuffer(device, typeof(short), indices.Length, BufferUsage.None);
            indexBuffer.SetData(indices);

            ModelBone root = new ModelBone("Root", 0, Matrix.Identity, null);
            ModelMeshPart part = new ModelMeshPart();
            part.StreamOffset = 0;
            part.VertexStride = VertexPositionNormalTexture.SizeInBytes;
            part.BaseVertex = 0;
            part.NumVertices = vertices.Length;
            part.StartIndex = 0;
            part.PrimitiveCount = 2;
            part.VertexDeclaration = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);
            part.Effect = new BasicEffect(device, null);

            ModelMesh mesh = new ModelMesh(assetName, root, new BoundingSphere(Vector3.Zero, half * (float)Math.Sqrt(2.0)),
                                           vertexBuffer, indexBuffer, new List<ModelMeshPart> { part });
            return new Model(new List<ModelBone> { root }, new List<ModelMesh> { mesh });
        }
    }
}
