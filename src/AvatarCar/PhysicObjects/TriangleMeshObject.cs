/*
 * A static collision mesh built from a model's triangles (a track's ground, or the extra physics
 * mesh of an obstacle). The game turns it on and off every frame, so Enable and Disable only
 * change something when the state changes; NewPosition moves it, skin included, even while off.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;

namespace AvatarCar.PhysicObjects
{
    public class TriangleMeshObject : PhysicObject
    {
        private TriangleMesh triangleMesh;

        public TriangleMeshObject(Game game, Model model, Matrix orientation, Vector3 position)
            : base(game, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);

            triangleMesh = new TriangleMesh();

            List<Vector3> vertexList = new List<Vector3>();
            List<TriangleVertexIndices> indexList = new List<TriangleVertexIndices>();

            ExtractData(vertexList, indexList, model);

            triangleMesh.CreateMesh(vertexList, indexList, 4, 1.0f);
            collision.AddPrimitive(triangleMesh, new MaterialProperties(0.2f, 0.7f, 0.6f));

            body.CollisionSkin = collision;
            body.Immovable = true;

            //Posicionar el objeto
            body.MoveTo(position, orientation);
            body.EnableBody();
        }

        /// <summary>
        /// Reads the vertices (as placed by their bones) and the 16-bit indices of every mesh part.
        /// </summary>
        private void ExtractData(List<Vector3> vertices, List<TriangleVertexIndices> indices, Model model)
        {
            Matrix[] bones = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(bones);

            foreach (ModelMesh mesh in model.Meshes)
            {
                Matrix transform = bones[mesh.ParentBone.Index];
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    int offset = vertices.Count;

                    Vector3[] partVertices = new Vector3[part.NumVertices];
                    mesh.VertexBuffer.GetData<Vector3>(part.StreamOffset + part.BaseVertex * part.VertexStride,
                        partVertices, 0, part.NumVertices, part.VertexStride);
                    for (int i = 0; i < partVertices.Length; i++)
                    {
                        vertices.Add(Vector3.Transform(partVertices[i], transform));
                    }

                    short[] partIndices = new short[part.PrimitiveCount * 3];
                    mesh.IndexBuffer.GetData<short>(part.StartIndex * 2, partIndices, 0, partIndices.Length);
                    for (int i = 0; i < part.PrimitiveCount; i++)
                    {
                        indices.Add(new TriangleVertexIndices(offset + partIndices[3 * i],
                            offset + partIndices[3 * i + 1], offset + partIndices[3 * i + 2]));
                    }
                }
            }
        }

        public void Enable()
        {
            body.EnableBody();
        }

        public void Disable()
        {
            body.DisableBody();
        }

        public Vector3 pos
        {
            get { return body.Position; }
        }

        public void NewPosition(Vector3 position)
        {
            body.MoveTo(position, body.Orientation);
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }
    }
}
