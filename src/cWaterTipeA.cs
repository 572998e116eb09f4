/*
 * Draws an animated water surface from a loaded mesh, using a custom effect that samples a 3D
 * noise volume and a sky cube map. Update advances a time parameter in the effect only while the
 * water is enabled, so the waves freeze when it is disabled. Draw renders every mesh part by hand
 * with the first pass of the current technique. The caller passes the camera and a parent world
 * matrix on every call, and scale.X and the public offset are folded into that matrix.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;



public class cWaterTipeA
{

    private cBase dBase;
    private Model oceano;
    private Effect fxOceano;
    private Texture3D noise;
    private float tiempo = 0;
    private bool enabled = true;
    
    private Vector3 position;
    public Vector3 scale;
    public Vector3 offset = Vector3.Zero;

    TextureCube skyTexture;


    public cWaterTipeA(cBase dBase, Vector3 position, Vector3 scale)
    {
        this.dBase = dBase;

        oceano = dBase.game.Content.Load<Model>("Textures/Water/oceano");
        fxOceano = dBase.game.Content.Load<Effect>("Textures/Water/fxoceano");
        noise = dBase.game.Content.Load<Texture3D>("Textures/Water/NoiseVolume");
        this.position = position;
        this.scale = scale;

        skyTexture = dBase.game.Content.Load<TextureCube>("Textures/Water/cubemap");
    }

    public bool Enable
    {
        set {
            enabled = value;
        }
    }
    
    public Vector3 Position
    {
        set
        {
            position = value;
        }
    }
    
    public void Update(float framespeed)
    {
        if (enabled)
        {
            // The time value grows by 5.5 per thousand input units; a frame of 16 adds 16 / 1000 *
            // 5.5 = 0.088.
            tiempo += framespeed / 1000f * 5.5f;
            fxOceano.Parameters["time_0_X"].SetValue(tiempo);
        }
    }

    public void Draw(Camera camera, Matrix w)
    {
        if (enabled)
        {
            // Ambas caras del mar visibles
            dBase.game.GraphicsDevice.RenderState.CullMode = CullMode.None;

            Matrix mundoAgua;

            // Dibujamos el agua
            foreach (ModelMesh mm in oceano.Meshes)
            {
                // Only scale.X is read, so scaling is uniform. The mesh is turned -90 degrees
                // about X, moved by offset, and then placed by the caller's matrix w, which is
                // applied last.
                mundoAgua = Matrix.CreateScale(scale.X) *
                    Matrix.CreateRotationX( ( -(float)Math.PI / 2)) *
                    Matrix.CreateTranslation(offset) * w;
                fxOceano.Parameters["World"].SetValue(mundoAgua);
                fxOceano.Parameters["View"].SetValue(camera.ViewMatrix);
                fxOceano.Parameters["Projection"].SetValue(camera.ProjectionMatrix);

                fxOceano.Parameters["Noise_tex"].SetValue(noise);

                fxOceano.Parameters["skyBox_Tex"].SetValue(skyTexture);
                fxOceano.Parameters["waterColor"].SetValue(new Vector4(1f, 1f, 1f, 1f));

                // The index and vertex buffers belong to the mesh. Each part then sets its own
                // declaration, stride and stream offset.
                dBase.game.GraphicsDevice.Indices = mm.IndexBuffer;

                fxOceano.Begin();

                foreach (ModelMeshPart item in mm.MeshParts)
                {
                    fxOceano.CurrentTechnique.Passes[0].Begin();

                    dBase.game.GraphicsDevice.VertexDeclaration = item.VertexDeclaration;
                    dBase.game.GraphicsDevice.Vertices[0].SetSource(mm.VertexBuffer, item.StreamOffset,
                        item.VertexStride);

                    // BaseVertex and StartIndex offset into the shared buffers, so each call draws
                    // only this part's triangles.
                    dBase.game.GraphicsDevice.DrawIndexedPrimitives(
                        PrimitiveType.TriangleList,
                        item.BaseVertex,
                        0,
                        item.NumVertices,
                        item.StartIndex,
                        item.PrimitiveCount);


                    fxOceano.CurrentTechnique.Passes[0].End();
                }

                fxOceano.End();

            }
        }
    }
}
